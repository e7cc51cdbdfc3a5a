/*
 * Typed response for the resource group list query, holding the connection.
 */
namespace NorraRia.Vms.GraphQL.VideoSource.Responses
{
    internal class ListVideoSourcesResponseDto
    {
        public VideoSourceConnectionDto VideoSources { get; set; }
    }
}

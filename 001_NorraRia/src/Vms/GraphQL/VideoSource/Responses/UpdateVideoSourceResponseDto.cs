/*
 * Typed response for the update mutation, holding its success payload.
 */
namespace NorraRia.Vms.GraphQL.VideoSource.Responses
{
    internal class UpdateVideoSourceResponseDto
    {
        public SuccessDto UpdateVideoSource { get; set; }
    }
}

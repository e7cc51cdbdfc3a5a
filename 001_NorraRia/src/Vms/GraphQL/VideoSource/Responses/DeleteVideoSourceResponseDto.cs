/*
 * Typed response for the delete mutation, holding its success payload.
 */
namespace NorraRia.Vms.GraphQL.VideoSource.Responses
{
    internal class DeleteVideoSourceResponseDto
    {
        public SuccessDto DeleteVideoSource { get; set; }
    }
}

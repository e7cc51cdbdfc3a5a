/*
 * Typed response for the create mutation, holding its id-and-success payload.
 */
namespace NorraRia.Vms.GraphQL.VideoSource.Responses
{
    internal class CreateVideoSourceResponseDto
    {
        public SuccessWithIdDto CreateVideoSource { get; set; }
    }
}

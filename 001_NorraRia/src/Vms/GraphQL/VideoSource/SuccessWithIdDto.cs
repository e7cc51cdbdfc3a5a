/*
 * Create mutation payload: a success flag plus the new id, which the client wraps in
 * VideoSourceIdDto.
 */
namespace NorraRia.Vms.GraphQL.VideoSource
{
    internal class SuccessWithIdDto
    {
        public SuccessWithIdDto(bool success, string id)
        {
            Success = success;
            Id = id;
        }
        public bool Success { get; }
        public string Id { get; }
    }
}

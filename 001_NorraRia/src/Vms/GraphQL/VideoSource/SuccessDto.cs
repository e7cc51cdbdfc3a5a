/*
 * Mutation payload carrying only a success flag, read by delete and update.
 */
namespace NorraRia.Vms.GraphQL.VideoSource
{
    internal class SuccessDto
    {
        public SuccessDto(bool success)
        {
            Success = success;
        }

        public bool Success { get; }
    }
}

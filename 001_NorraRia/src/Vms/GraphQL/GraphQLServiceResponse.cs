/*
 * Result wrappers returned by the video source client. Success reports the outcome, and the
 * generic form also carries a Result. Each access to FailedResponse builds a new failed instance,
 * with Result left at default.
 */
namespace NorraRia.Vms.GraphQL
{
    public class GraphQLServiceResponse
    {
        public GraphQLServiceResponse(bool success)
        {
            Success = success;
        }

        public bool Success { get; }

        public static GraphQLServiceResponse FailedResponse => new GraphQLServiceResponse(false);
    }

    public class GraphQLServiceResponse<T>
    {
        public GraphQLServiceResponse(bool success, T result)
        {
            Success = success;
            Result = result;
        }

        public static GraphQLServiceResponse<T> FailedResponse => new GraphQLServiceResponse<T>(false, default);
        public bool Success { get; }
        public T Result { get; }
    }
}

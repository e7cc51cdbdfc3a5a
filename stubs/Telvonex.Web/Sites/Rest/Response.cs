// Stand-in for the maker's Telvonex.Web library: the result of a sites web request, an error
// status with its description, or the data asked for.
namespace Telvonex.Web.Sites.Rest
{
    public enum ResponseStatus
    {
        Ok,
        InvalidCredentials,
        ServerError,
        NoServerContact
    }

    public class Response
    {
        public Response(ResponseStatus status, string errorInfo = null)
        {
            Status = status;
            ErrorInfo = errorInfo ?? string.Empty;
        }

        public bool HasError => Status != ResponseStatus.Ok;

        public ResponseStatus Status { get; }

        public string ErrorInfo { get; }
    }

    public class Response<T> : Response
        where T : class
    {
        public Response(ResponseStatus status, T data = null, string errorInfo = null)
            : base(status, errorInfo)
        {
            Data = data;
        }

        public T Data { get; }
    }
}

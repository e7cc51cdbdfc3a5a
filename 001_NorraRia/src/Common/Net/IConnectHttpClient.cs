/*
 * HTTP sender for connect requests: it sends a Request, compares the reply with the expected
 * status code and returns a parsed body of type T, a bare Response, or unparsed text.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Common.Net
{
    internal interface IConnectHttpClient
    {
        Task<Response<T>> SendAsync<T>(Request request, HttpStatusCode expectedStatusCode, CancellationToken ct)
            where T : class;

        Task<Response> SendAsync(Request request, HttpStatusCode expectedStatusCode, CancellationToken ct);

        Task<Response<string>> SendNoParseAsync(Request request, HttpStatusCode expectedStatusCode, CancellationToken ct);
    }
}

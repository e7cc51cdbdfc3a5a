/*
 * Send surface matching the plain connect client, for authorized requests: each call checks the
 * reply against an expected status code and returns a parsed, bare or raw-text Response.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Common.Net
{
    internal interface IConnectAuthorizedHttpClient
    {
        Task<Response<T>> SendAsync<T>(Request request, HttpStatusCode expectedHttpStatusCode, CancellationToken ct)
            where T : class;

        Task<Response> SendAsync(Request request, HttpStatusCode expectedStatusCode, CancellationToken ct);

        Task<Response<string>> SendNoParseAsync(Request request, HttpStatusCode expectedHttpStatusCode, CancellationToken ct);
    }
}

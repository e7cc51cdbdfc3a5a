/*
 * HTTP sender for cloud bridge requests: each call sends a Request, checks the reply against an
 * expected status code and returns a parsed body of type T, a bare Response, or raw body text.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common;

namespace NorraRia.CloudBridge.Net
{
    internal interface ICloudBridgeHttpClient
    {
        Task<Response<T>> SendAsync<T>(Request request, HttpStatusCode expectedHttpStatusCode, CancellationToken ct)
            where T : class;

        Task<Response> SendAsync(Request request, HttpStatusCode expectedStatusCode, CancellationToken ct);

        Task<Response<string>> SendNoParseAsync(Request request, HttpStatusCode expectedHttpStatusCode,
            CancellationToken ct);
    }
}

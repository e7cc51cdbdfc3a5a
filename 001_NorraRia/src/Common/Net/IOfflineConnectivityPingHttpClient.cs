/*
 * Sends a ping Request through GetAsync and returns a Response judged against the expected status
 * code.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Common.Net
{
    internal interface IOfflineConnectivityPingHttpClient
    {
        Task<Response> GetAsync(Request request, HttpStatusCode expectedStatusCode, CancellationToken ct);
    }
}

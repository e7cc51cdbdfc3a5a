/*
 * Seam over sending an HttpRequestMessage and receiving its HttpResponseMessage under
 * cancellation.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;

namespace NorraRia.Common.Net
{
    public interface IHttpClientWrapper
    {
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken);
    }
}

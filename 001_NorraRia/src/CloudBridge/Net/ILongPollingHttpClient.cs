/*
 * Disposable HTTP client that issues a long-poll GET to a URI and reports a boolean outcome.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.CloudBridge.Net
{
    public interface ILongPollingHttpClient : IDisposable
    {
        Task<bool> GetAsync(Uri requestUri, CancellationToken ct);
    }
}

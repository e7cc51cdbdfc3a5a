/*
 * Answers proxy questions from the process-wide WebRequest settings. It returns either the system
 * proxy as is, or the proxy URI to use for a destination, which is worked out on a LongRunningTask
 * that observes the token.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Net
{
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;

    internal class ProxyProvider : IProxyProvider
    {
        public IWebProxy GetSystemWebProxy()
        {
            return WebRequest.GetSystemWebProxy();
        }

        public async Task<Uri> TryGetProxyUriToUseAsync(Uri destinationUri, CancellationToken ct)
        {
            return await LongRunningTask.Run(() =>
            {
                var defaultProxy = WebRequest.DefaultWebProxy;
                // Null means connect directly: either there is no default proxy, or the
                // destination is on its bypass list.
                if (defaultProxy == null || defaultProxy.IsBypassed(destinationUri))
                {
                    return null;
                }

                var uriToUseForProxy = defaultProxy.GetProxy(destinationUri);
                // A proxy on the local machine is treated the same as no proxy, so the caller gets
                // null and connects directly.
                if (uriToUseForProxy.IsLoopback)
                {
                    Log.Warn($"Ignoring loopback proxy {uriToUseForProxy}. (Fiddler might be running).");
                    return null;
                }

                return uriToUseForProxy;
            }, ct);
        }
    }
}

/*
 * Looks up the system proxy for a destination on a long-running background task and returns null
 * where no proxy should be used.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace NorraRia.Common.Net.Private
{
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
        var proxy = WebRequest.DefaultWebProxy;
        // Null means no proxy, either because none is configured or because the destination
        // bypasses it.
        if (proxy == null || proxy.IsBypassed(destinationUri))
        {
          return null;
        }

        var proxyUri = proxy.GetProxy(destinationUri);
        // A loopback proxy, such as a local debugging tool, is logged and reported as no proxy.
        if (proxyUri.IsLoopback)
        {
          Log.Warn($"Ignoring loopback proxy {proxyUri}. (Fiddler might be running).");
          return null;
        }

        return proxyUri;
      }, ct);
    }
  }
}

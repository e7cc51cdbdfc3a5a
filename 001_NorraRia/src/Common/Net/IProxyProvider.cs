/*
 * Supplies the system web proxy and, for a given destination, the proxy URI to use if there is
 * one.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Common.Net
{
    public interface IProxyProvider
    {
        IWebProxy GetSystemWebProxy();

        Task<Uri> TryGetProxyUriToUseAsync(Uri destinationUri, CancellationToken ct);
    }
}

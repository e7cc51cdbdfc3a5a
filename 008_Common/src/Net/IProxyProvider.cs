/*
 * Gives the system web proxy and asynchronously looks up a proxy URI for a destination,
 * cancellable by token.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Net
{
    public interface IProxyProvider
    {
        IWebProxy GetSystemWebProxy();

        Task<Uri> TryGetProxyUriToUseAsync(Uri destinationUri, CancellationToken ct);
    }
}

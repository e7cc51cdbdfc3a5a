/*
 * Sends POST uploads, string downloads and stream reads through a WebClient that is built per call
 * with the supplied credentials and a configured User-Agent header. Each public method asks
 * CreateWebClient for a fresh client and starts the request. It then ties the cancellation token
 * to WebClient.CancelAsync for as long as it awaits the result. For hosts whose text begins with
 * 169.254. the proxy is cleared, so the request goes straight to that address.
 */
namespace Common.Net
{
    using global::System;
    using global::System.IO;
    using global::System.Net;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using Telvonex.Web.Net;

    internal class BasicAuthenticationHttpTaskClient : IBasicAuthenticationHttpTaskClient
    {
        private const string PostMethod = "POST";
        private readonly IWebUserAgentConfiguration userAgentConfiguration;

        public BasicAuthenticationHttpTaskClient(IWebUserAgentConfiguration userAgentConfiguration)
        {
            this.userAgentConfiguration = userAgentConfiguration;
        }

        public async Task<string> UploadStringAsync(Uri uri, NetworkCredential credentials, string contentData, CancellationToken ct)
        {
            // The client is disposed when the method leaves, so no client is shared between
            // requests.
            using (var webClient = this.CreateWebClient(uri, credentials))
            {
                var task = webClient.UploadStringTaskAsync(uri, PostMethod, contentData);

                // The request starts before the registration, so a token that is already cancelled
                // runs CancelAsync at once and aborts it. Disposing the registration after the
                // await keeps a late cancellation from reaching a disposed client.
                using (ct.Register(webClient.CancelAsync))
                {
                    return await task.ConfigureAwait(false);
                }
            }
        }

        public async Task<string> UploadStringAsync(Uri uri, NetworkCredential credentials, string contentData, string contentType, CancellationToken ct)
        {
            using (var webClient = this.CreateWebClient(uri, credentials))
            {
                // Only this overload sets Content-Type explicitly; the other overload adds no such
                // header.
                webClient.Headers.Add(HttpRequestHeader.ContentType, contentType);
                var task = webClient.UploadStringTaskAsync(uri, PostMethod, contentData);

                using (ct.Register(webClient.CancelAsync))
                {
                    return await task.ConfigureAwait(false);
                }
            }
        }

        public async Task<string> DownloadStringAsync(Uri uri, NetworkCredential credentials, CancellationToken ct)
        {
            using (var webClient = this.CreateWebClient(uri, credentials))
            {
                var task = webClient.DownloadStringTaskAsync(uri);

                using (ct.Register(webClient.CancelAsync))
                {
                    return await task.ConfigureAwait(false);
                }
            }
        }

        public async Task<Stream> OpenReadTaskAsync(Uri uri, NetworkCredential credentials, CancellationToken ct)
        {
            using (var webClient = this.CreateWebClient(uri, credentials))
            {
                var task = webClient.OpenReadTaskAsync(uri);

                using (ct.Register(webClient.CancelAsync))
                {
                    return await task.ConfigureAwait(false);
                }
            }
        }

        private WebClient CreateWebClient(Uri uri, ICredentials credentials)
        {
            WebClient webClient = null;

            try
            {
                webClient = new WebClient { Credentials = credentials };

                RemoveProxyIfLinkLocal(uri, webClient);

                webClient.Headers.Add(HttpRequestHeader.UserAgent, this.userAgentConfiguration.GetUserAgent());

                // Moving the reference out and nulling the local hands ownership to the caller. If
                // any step above throws, the finally block still sees the client and disposes it.
                var resultClient = webClient;
                webClient = null;

                return resultClient;
            }
            finally
            {
                webClient?.Dispose();
            }
        }

        private static void RemoveProxyIfLinkLocal(Uri uri, WebClient client)
        {
            // Only a literal address with the 169.254. prefix matches; a host name or an IPv6
            // address keeps the default proxy.
            if (LinkLocalIdentifier.IsAddressLinkLocal(uri.Host))
            {
                client.Proxy = null;
            }
        }
    }
}

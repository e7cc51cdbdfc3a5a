/*
 * Wraps an HTTP client with GET, POST and open-read calls that share one cancellation scheme. A
 * per-call timeout source, 20 seconds unless a timeout is passed, is linked with the caller's
 * token, and the linked token goes to the client. If the operation is cancelled while the caller's
 * token is not, the cancellation is treated as a timeout and rethrown as a WebException naming the
 * URI. Overloads without credentials forward null credentials, and each request is logged at debug
 * level before it is sent.
 */
namespace Common.Net
{
    using global::System;
    using global::System.IO;
    using global::System.Net;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    internal class BasicAuthenticationWebTaskClient : IBasicAuthenticationWebTaskClient
    {
        private readonly IBasicAuthenticationHttpTaskClient httpClient;

        public BasicAuthenticationWebTaskClient(IBasicAuthenticationHttpTaskClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<string> PostStringAsync(Uri uri, string contentData, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(uri);
            Parameter.RequiresNotNullOrWhiteSpace(contentData);

            // Forwards null credentials to the fuller overload, which repeats these argument
            // checks.
            return await this.PostStringAsync(uri, contentData, null, ct, httpTimeout);
        }

        public async Task<string> PostStringAsync(Uri uri, string contentData, NetworkCredential credentials, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(uri);
            Parameter.RequiresNotNullOrWhiteSpace(contentData);

            // Both sources are disposed when the awaited call completes or throws, which also ends
            // the timeout timer.
            using (var httpTimeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
            using (var linkedSource = CreateLinkedTokenSource(httpTimeoutSource.Token, ct))
            {
                try
                {

                    // The whole request body goes to the debug log.
                    Log.Debug("POST {0}, content: {1}", uri, contentData);

                    // ConfigureAwait(false) lets the continuation run off the caller's
                    // synchronization context.
                    return await this.httpClient
                                  .UploadStringAsync(uri, credentials, contentData, linkedSource.Token)
                                  .ConfigureAwait(false);
                }
                catch (OperationCanceledException ex) when (!ct.IsCancellationRequested)
                {
                    // The catch filter runs only when the caller has not cancelled. An
                    // OperationCanceledException from the timeout therefore becomes a
                    // WebException, while a caller's own cancellation propagates unchanged.
                    throw new WebException("Timeout when connecting to: " + uri, ex);
                }
            }
        }

        public async Task<string> PostStringAsync(Uri uri, string contentData, NetworkCredential credentials, string contentType, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(uri);
            Parameter.RequiresNotNullOrWhiteSpace(contentData);

            using (var httpTimeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
            using (var linkedSource = CreateLinkedTokenSource(httpTimeoutSource.Token, ct))
            {
                try
                {
                    Log.Debug("POST {0}, content: {1}, type: {2}", uri, contentData, contentType);
                    // Same flow as the overload above, with the content type also passed to the
                    // client and logged.
                    return await this.httpClient
                                 .UploadStringAsync(uri, credentials, contentData, contentType, linkedSource.Token)
                                 .ConfigureAwait(false);
                }
                catch (OperationCanceledException ex) when (!ct.IsCancellationRequested)
                {
                    throw new WebException("Timeout when connecting to: " + uri, ex);
                }
            }
        }

        public async Task<string> GetStringAsync(Uri uri, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(uri);

            return await this.GetStringAsync(uri, null, ct, httpTimeout);
        }

        public async Task<string> GetStringAsync(Uri uri, NetworkCredential credentials, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(uri);

            using (var httpTimeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
            using (var linkedSource = CreateLinkedTokenSource(httpTimeoutSource.Token, ct))
            {
                try
                {
                    Log.Debug("GET {0}", uri);
                    return await this.httpClient
                                 .DownloadStringAsync(uri, credentials, linkedSource.Token)
                                 .ConfigureAwait(false);
                }
                catch (OperationCanceledException ex) when (!ct.IsCancellationRequested)
                {
                    throw new WebException("Timeout when connecting to: " + uri, ex);
                }
            }
        }

        /// <summary>
        /// The returned stream belongs to the caller. The timeout sources are disposed when this
        /// method returns, so the timer set here stops once the stream has been opened.
        /// </summary>
        public async Task<Stream> OpenReadTaskAsync(Uri uri, NetworkCredential credentials, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(uri);

            using (var httpTimeoutSource = CreateHttpTimeoutCancellationSource(httpTimeout))
            using (var linkedSource = CreateLinkedTokenSource(httpTimeoutSource.Token, ct))
            {
                try
                {
                    Log.Debug("Open Read {0}", uri);
                    return await this.httpClient
                                     .OpenReadTaskAsync(uri, credentials, linkedSource.Token)
                                     .ConfigureAwait(false);
                }
                catch (OperationCanceledException ex) when (!ct.IsCancellationRequested)
                {
                    throw new WebException("Timeout when connecting to: " + uri, ex);
                }

            }
        }

        /// <summary>
        /// Creates a source that cancels itself after the given timeout or the 20-second default.
        /// The source is handed out by copying it into result and nulling the local. The finally
        /// block therefore disposes it only if CancelAfter throws, which happens for a negative
        /// timeout other than infinite.
        /// </summary>
        private static CancellationTokenSource CreateHttpTimeoutCancellationSource(TimeSpan? httpTimeout)
        {
            CancellationTokenSource timeoutSource = null;
            try
            {
                timeoutSource = new CancellationTokenSource();
                timeoutSource.CancelAfter(httpTimeout ?? HttpTimeout);
                var result = timeoutSource;
                timeoutSource = null;
                return result;
            }
            finally
            {
                timeoutSource?.Dispose();
            }
        }

        /// <summary>
        /// The linked source cancels when either token cancels. At each call site, the first
        /// argument is the timeout token and the second is the caller's token.
        /// </summary>
        private static CancellationTokenSource CreateLinkedTokenSource(CancellationToken ct, CancellationToken cts)
        {
            return CancellationTokenSource.CreateLinkedTokenSource(ct, cts);
        }

        /// <summary>
        /// This default is used whenever httpTimeout is null.
        /// </summary>
        private static readonly TimeSpan HttpTimeout = TimeSpan.FromSeconds(20);
    }
}

/*
 * Wraps one HttpClient, created once per instance, for GET requests. Failures are logged and
 * rethrown as HttpRequestException, with the original exception kept as the inner exception.
 */
namespace Common.Net
{
    using global::System;
    using global::System.Net.Http;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    [SingleInstance]
    public sealed class HttpClientWrapper : IHttpClientWrapper
    {
        private HttpClient httpClient;

        public HttpClientWrapper()
        {
            // Redirects are not followed, so a 3xx response comes back to the caller as is.
            this.httpClient = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        }

        public async Task<HttpResponseMessage> GetAsync(Uri requestUri, CancellationToken ct)
        {
            try
            {
                return await this.httpClient.GetAsync(requestUri, ct);
            }
            catch (NotSupportedException ex)
            {
                Log.Warn("Unable to send request {0}", ex);
                throw new HttpRequestException(ex.Message, ex);
            }
            catch (TaskCanceledException ex) when (!ct.IsCancellationRequested)
            {
                // Time out expired
                Log.Warn("Unable to send request {0}", ex);
                throw new HttpRequestException(ex.Message, ex);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Unable to send request {0}", ex);
                // Anything the earlier clauses skip, including a TaskCanceledException raised
                // after the caller's token was cancelled, lands here only when IsNotFatal allows
                // it.
                throw new HttpRequestException(ex.Message, ex);
            }
        }

        public void Dispose()
        {
            this.httpClient.Dispose();
            // Once the field is null, any later GetAsync on this instance fails instead of reusing
            // the disposed client.
            this.httpClient = null;
        }
    }
}

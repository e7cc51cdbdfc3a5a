/*
 * Sends long-poll GET requests for the cloud bridge over one shared HttpClient and reduces the
 * outcome to a boolean. The client has no timeout, so a request waits until the server answers or
 * the caller's token is cancelled. Redirects are not followed, so a 3xx reply counts as failure.
 * Cancellation is reported as true, and other non-fatal errors as false.
 */
namespace NorraRia.CloudBridge.Net.Private {
    using System;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    using NorraRia.Extensions;

    [SingleInstance]
    internal class LongPollingHttpClient : ILongPollingHttpClient, IDisposable {

        private readonly IBasicAuthenticationHeaderProvider basicAuthenticationHeaderProvider;
        private readonly HttpClient httpClient;

        public LongPollingHttpClient(IBasicAuthenticationHeaderProvider basicAuthenticationHeaderProvider) {

            this.basicAuthenticationHeaderProvider = basicAuthenticationHeaderProvider;
            
            httpClient = new HttpClient(
                new HttpClientHandler {
                    AllowAutoRedirect = false
                }) {
                Timeout = Timeout.InfiniteTimeSpan
            };
        }

        public async Task<bool> GetAsync(Uri requestUri, CancellationToken ct) {

            Parameter.RequiresNotNull(requestUri);

            try {
                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, requestUri);

                // The header is optional; without one, the poll is sent with no Authorization
                // header.
                var authenticationHeader = this.basicAuthenticationHeaderProvider.TryGetHeader();

                if (authenticationHeader.HasValue) {
                    httpRequestMessage.Headers.Add(authenticationHeader.Value.Key, authenticationHeader.Value.Value);
                }

                HttpResponseMessage response = await httpClient.SendAsync(httpRequestMessage, ct);

                if (!response.IsSuccessStatusCode) {
                    return false;
                }

                return true;
            } catch (OperationCanceledException ) when (ct.IsCancellationRequested) {
                Log.Info($"Task cancelled when sending {requestUri} request.");
                return true;
            } catch (HttpRequestException e) when (e.MostInnerException() is TaskCanceledException && ct.IsCancellationRequested) {
                Log.Info($"Task cancelled when sending {requestUri} request.");
                return true;
            } catch (Exception e) when (e.IsNotFatal()) {
                Log.Warn($"Exception occurred when sending {requestUri} request. Error: {e}");
                return false;
            }
        }

        public void Dispose() {
            httpClient?.Dispose();
        }
    }
}

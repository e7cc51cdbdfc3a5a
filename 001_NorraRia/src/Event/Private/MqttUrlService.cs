/*
 * Fetches a signed URL for the MQTT connection from the event notifier's signed-url endpoint and
 * works out how proxies apply to that endpoint. TryGenerateSignedUrlAsync sends an authorized GET
 * expecting 200 and returns the url field. It returns null when the response reports an error or a
 * non-fatal exception is thrown. Both proxy checks use the signed-url endpoint as their target.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Threading;
using NorraRia.Common;
using NorraRia.Common.Net;
using NorraRia.Extensions;
using NorraRia.Internal.Polly;
using NorraRia.Internal;
using Newtonsoft.Json;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace NorraRia.Event.Private
{
    [SingleInstance]
    internal class MqttUrlService : IMqttUrlService
    {
        private const string SignedUrlPath = "/signed-url";
        private readonly Uri getSignedUrlEndpoint;
        private readonly IProxyProvider proxyProvider;
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        /// <summary>
        /// This field stays null until IsProxyBypassed is first read, and it then caches the
        /// answer.
        /// </summary>
        private bool? isProxyBypassed;

        public MqttUrlService(IProxyProvider proxyProvider, IConnectAuthorizedHttpClient connectAuthorizedHttpClient, IUriHelper uriHelper)
        {
            getSignedUrlEndpoint = uriHelper.BuildEncodedUrl(ConnectService.EventNotifier, SignedUrlPath);
            this.proxyProvider = proxyProvider;
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
        }

        /// <summary>
        /// The system proxy is queried only on the first read. The assignment stores the result and
        /// also returns it, so later reads reuse that value even if proxy settings change.
        /// </summary>
        public bool IsProxyBypassed => isProxyBypassed ?? (bool)(isProxyBypassed = proxyProvider.GetSystemWebProxy().IsBypassed(getSignedUrlEndpoint));

        public async Task<string> TryGenerateSignedUrlAsync(CancellationToken ct)
        {
            try
            {
                var request = new Request(getSignedUrlEndpoint, HttpMethod.Get);
                var signedUrlResponse = await connectAuthorizedHttpClient.SendAsync<SignedUrlResponse>(request, HttpStatusCode.OK, ct);

                if (signedUrlResponse.HasError)
                {
                    Log.Warn($"MQTT Unable to generate signed url. Error: {signedUrlResponse.ErrorInfo}");
                    return null;
                }

                // Url is whatever the reply's "url" field held and may be null if the field was
                // absent.
                return signedUrlResponse.Data.Url;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"MQTT Exception when trying to generate signed url. Exception: {ex}");
                return null;
            }
        }

        public async Task<string> GetProxyUrlAsync(CancellationToken ct)
        {
            // The returned string is null when the provider finds no proxy for the endpoint.
            var proxyUri = await proxyProvider.TryGetProxyUriToUseAsync(getSignedUrlEndpoint, ct);
            Log.Trace($"MQTT Proxy url: {proxyUri?.ToString() ?? "N/A"}");

            return proxyUri?.ToString();
        }
    }

    /// <summary>
    /// Shape of the signed-url reply; only the "url" field is read and any others are ignored.
    /// </summary>
    [JsonObject]
    internal class SignedUrlResponse
    {
        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }
    }
}

/*
 * Sends WebRTC onboarding and version-query requests for a device through an authorizing HTTP
 * client. Each method checks its required arguments and has the request builder turn them into a
 * request. It then hands that request to the client along with the status code it expects back.
 * The resulting task is returned straight to the caller.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common;
using NorraRia.Common.Net;
using Telvonex.Core.Contracts;

namespace NorraRia.WebRtc.Private
{
    internal sealed class WebRtcClient : IWebRtcClient
    {
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        private readonly IWebRtcRequestBuilder requestBuilder;

        public WebRtcClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient,
            IWebRtcRequestBuilder requestBuilder)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
            this.requestBuilder = requestBuilder;
        }

        public Task<Response> OnboardWebRtcAsync(string deviceId, string organizationId,
            string siteId, string track, CancellationToken ct, string proxyServer = null)
        {
            // All four IDs must be non-blank. The proxy server is optional and goes into the body
            // as given, including null.
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);
            Parameter.RequiresNotNullOrWhiteSpace(organizationId);
            Parameter.RequiresNotNullOrWhiteSpace(siteId);
            Parameter.RequiresNotNullOrWhiteSpace(track);

            var onboardWebRtcRequestDto = new OnboardDto()
            {
                DeviceId = deviceId,
                OrganizationId = organizationId,
                SiteId = siteId,
                Track = track,
                ProxyServer = proxyServer
            };

            var request = requestBuilder.BuildOnboardWebRtcRequest(onboardWebRtcRequestDto);
            // Onboarding expects 202 Accepted and yields a response without a payload.
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.Accepted, ct);
        }

        public Task<Response<WebRtcVersionDto>>
            GetInstalledAndAvailableVersionAsync(string deviceId, string track, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);
            Parameter.RequiresNotNullOrWhiteSpace(track);

            var request = requestBuilder.BuildInstalledAndAvailableVersionWebRtcRequest(deviceId, track);
            // The version query expects 200 OK, and its response is typed as WebRtcVersionDto.
            return connectAuthorizedHttpClient.SendAsync<WebRtcVersionDto>(request, HttpStatusCode.OK,
                ct);
        }
    }
}

/*
 * Builds the HTTP requests for the WebRTC service, rooting each URI at the environment's WebRTC
 * service address and replacing its path. Onboarding posts the DTO as a JSON body. The version
 * query is a GET with an empty body and the track in the query string.
 */
using System;
using System.Globalization;
using System.Net.Http;
using NorraRia.Common;
using NorraRia.Internal;

namespace NorraRia.WebRtc.Private
{
    internal sealed class WebRtcRequestBuilder : ConnectRequestBuilderBase, IWebRtcRequestBuilder
    {
        private readonly IJsonSerializer jsonSerializer;
        private readonly IEnvironmentProvider environmentProvider;

        public WebRtcRequestBuilder(IUriHelper uriHelper, IJsonSerializer jsonSerializer,
            IEnvironmentProvider environmentProvider) : base(uriHelper, ConnectService.WebRtcOnboarding)
        {
            this.jsonSerializer = jsonSerializer;
            this.environmentProvider = environmentProvider;
        }

        public Request BuildOnboardWebRtcRequest(OnboardDto onboardDto)
        {
            var builder = new UriBuilder(environmentProvider.WebRtcServiceAddress);
            builder.Path = "/api/onboard";
            var bodyJson = jsonSerializer.SerializeObject(onboardDto);

            return new Request(builder.Uri, HttpMethod.Post, bodyJson, null);
        }

        public Request BuildInstalledAndAvailableVersionWebRtcRequest(string deviceId, string track)
        {
            // Example: device "dev1" and track "beta" give
            // /api/devices/dev1/installedAndAvailableVersion?track=beta on the service host. The
            // track is inserted as given.
            var path = string.Format(CultureInfo.InvariantCulture, "/api/devices/{0}/installedAndAvailableVersion", deviceId);
            var parameterString = $"track={track}";

            var builder = new UriBuilder(environmentProvider.WebRtcServiceAddress)
            {
                Path = path,
                Query = parameterString
            };

            return new Request(builder.Uri, HttpMethod.Get, "", null);
        }
    }
}

/*
 * Builds local stream URLs from the endpoint that the streaming session service returns. Live URLs
 * carry the address, the port and a connection identifier, and playback URLs also carry a start
 * position. Invariant culture keeps the numbers free of locale formatting.
 */
using System;
using System.Globalization;
using CameraCompanion.Media.StreamingSessions;
using Telvonex.Core.Logging;

namespace CameraCompanion.Media.Video.Private
{
    internal class UrlBuilder : IUrlBuilder
    {
        private const string LiveUrlFormat = "axacsstream://{0}:{1}/?mode=liveview&connections={2}";
        private const string PlaybackUrlFormat = "axacsstream://{0}:{1}/?mode=playback&connections={2}&position={3}";

        private readonly IStreamingSessionService streamingSessionService;

        public UrlBuilder(IStreamingSessionService streamingSessionService)
        {
            this.streamingSessionService = streamingSessionService;
        }

        public Uri CreateLiveUrl(Guid identifier)
        {
            var endpoint = streamingSessionService.GetConnectionEndPoint();
            // The Guid is formatted in its default hyphenated form.
            var url = string.Format(CultureInfo.InvariantCulture, LiveUrlFormat, endpoint.Address, endpoint.Port, identifier);

            Log.Debug("Created local live URL: {0}", url);

            return new Uri(url);
        }

        public Uri CreatePlaybackUrl(Guid identifier, TimeSpan position)
        {
            var endpoint = streamingSessionService.GetConnectionEndPoint();
            // The position goes in as ticks, so 1.5 seconds becomes 15000000.
            var url = string.Format(CultureInfo.InvariantCulture, PlaybackUrlFormat, endpoint.Address, endpoint.Port, identifier, position.Ticks);

            Log.Debug("Created local playback URL: {0}", url);

            return new Uri(url);
        }
    }
}

/*
 * Builds the RTSP addresses the streaming code connects to, each from a query string and the
 * address and port of a device. Live and playback addresses first resolve the camera serial to a
 * serving device through the video source or recorded video provider, while metadata addresses use
 * the given serial directly. CreateRtspClientSessionUrl pairs with CreateLiveUrlAsync: the caller
 * passes the live URL's query to get a session URL on a fixed local host.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras.VideoSourceProvider;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.LiveView;
using CameraCompanion.Media.Streaming.Private.Vapix;
using CameraCompanion.Recordings.RecordedVideoProvider;

namespace CameraCompanion.Media.Streaming
{
    /// <summary>
    /// Builds RTSP addresses on the telvonex-media/media.amp path for live view, recorded playback and
    /// event metadata.
    /// </summary>
    internal class RtspUrlBuilder : IRtspUrlBuilder
    {
        /// <summary>
        /// These keys and values form the fixed metadata query: video and audio off, events on.
        /// </summary>
        private const string VideoQueryPartKey = "video";
        private const string AudioQueryPartKey = "audio";
        private const string EventQueryPartKey = "event";
        private const int VideoQueryPartValueOff = 0;
        private const int AudioQueryPartValueOff = 0;
        private const string EventQueryPartValueOn = "on";

        private readonly IConnectionInfoProvider connectionInfoProvider;
        private readonly IVideoSourceProviderService videoSourceProviderService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;

        public RtspUrlBuilder(IConnectionInfoProvider connectionInfoProvider,
                              IVideoSourceProviderService videoSourceProviderService,
                              IRecordedVideoProviderService recordedVideoProviderService)
        {
            this.connectionInfoProvider = connectionInfoProvider;
            this.videoSourceProviderService = videoSourceProviderService;
            this.recordedVideoProviderService = recordedVideoProviderService;
        }

        public async Task<Uri> CreateLiveUrlAsync(string cameraSerialNumber, ImageIndex imageIndex, ILiveMediaConfiguration liveMediaConfiguration)
        {
            Parameter.RequiresNotNull(liveMediaConfiguration);
            UrlQueryParts urlQueryParts = new UrlQueryParts();
            // The camera value is the image index plus one, so index 0 is sent as camera=1.
            urlQueryParts.Add("camera", (uint)imageIndex + 1);
            // The device parameter keeps the camera serial; only address and port come from the
            // resolved device.
            urlQueryParts.Add("device", cameraSerialNumber);
            AddVideoParameters(urlQueryParts, liveMediaConfiguration);
            // This lookup cannot be cancelled, since CancellationToken.None is passed.
            string deviceSerialNumber = (string)await videoSourceProviderService.GetAsync((global::Common.SerialNumber)cameraSerialNumber, CancellationToken.None);
            ConnectionInfo deviceConnectionInfo = connectionInfoProvider.Create((global::Common.SerialNumber)deviceSerialNumber);
            return GetTelvonexMediaUrl(deviceConnectionInfo.Address, deviceConnectionInfo.Port, urlQueryParts.ToString());
        }

        public async Task<Uri> CreatePlaybackUrlAsync(string cameraSerialNumber, string recordingIdentifier, bool pull = false)
        {
            Parameter.RequiresNotNull(recordingIdentifier);
            UrlQueryParts urlQueryParts = new UrlQueryParts();
            urlQueryParts.Add("recordingid", recordingIdentifier);
            urlQueryParts.Add("device", cameraSerialNumber);
            // pull=1 is added only when requested; otherwise the parameter is absent rather than
            // set to 0.
            if (pull) urlQueryParts.Add("pull", "1");
            string deviceSerialNumber = (string)await recordedVideoProviderService.GetAsync((global::Common.SerialNumber)cameraSerialNumber, CancellationToken.None);
            ConnectionInfo deviceConnectionInfo = connectionInfoProvider.Create((global::Common.SerialNumber)deviceSerialNumber);
            return GetTelvonexMediaUrl(deviceConnectionInfo.Address, deviceConnectionInfo.Port, urlQueryParts.ToString());
        }

        /// <summary>
        /// No serial resolution here: address and port belong to serialNumber itself.
        /// </summary>
        public Uri CreateMetadataUrl(global::Common.SerialNumber serialNumber)
        {
            UrlQueryParts urlQueryParts = new UrlQueryParts();
            urlQueryParts.Add(VideoQueryPartKey, VideoQueryPartValueOff);
            urlQueryParts.Add(AudioQueryPartKey, AudioQueryPartValueOff);
            urlQueryParts.Add(EventQueryPartKey, EventQueryPartValueOn);
            ConnectionInfo deviceConnectionInfo = connectionInfoProvider.Create(serialNumber);
            return GetTelvonexMediaUrl(deviceConnectionInfo.Address, deviceConnectionInfo.Port, urlQueryParts.ToString());
        }

        public Uri CreateRtspClientSessionUrl(string query)
        {
            // The query is appended directly after the path, so it must carry its own leading
            // question mark as Uri.Query returns it; an empty string gives the bare path.
            return new Uri("rtsp://127.0.0.1/telvonex-media/media.amp{0}".FormatInvariant(query));
        }

        private static Uri GetTelvonexMediaUrl(string address, uint port, string queryString)
        {
            // The question mark is added here, so queryString must not start with one; the path
            // matches the one in the session URL.
            return new Uri(string.Format(CultureInfo.InvariantCulture, "rtsp://{0}:{1}/telvonex-media/media.amp?{2}", address, port, queryString));
        }

        private static void AddVideoParameters(UrlQueryParts queryParts, ILiveMediaConfiguration liveMediaConfiguration)
        {
            // Stream parameters follow camera and device, in the order the configuration yields
            // them.
            foreach (var streamParameter in liveMediaConfiguration.GetUrlStreamParameters())
            {
                queryParts.Add(streamParameter.Key, streamParameter.Value);
            }
        }
    }
}

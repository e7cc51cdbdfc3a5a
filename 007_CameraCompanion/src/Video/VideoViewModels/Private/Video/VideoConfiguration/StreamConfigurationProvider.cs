/*
 * Builds the StreamConfiguration used to open a camera's live stream. GetAsync combines several
 * parts: decoder settings from the rendering settings and the first reported display adapter, a
 * renderer using the themed background, a source pointed at the live URL with the jitter buffer
 * values, and a video transform. A dewarp transform is added only when the camera reports both
 * dewarp and lens parameters and has a usable tilt orientation. Camera data comes from the dewarp,
 * tilt orientation and lens profile services, all keyed by serial number.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration
{
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media;
    using Telvonex.Core.Logging;
    using Telvonex.MediaEngine.Streaming.Data;
    using Telvonex.MediaEngine.Streaming;
    using CameraCompanion.Media.StreamingSessions;
    using CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.RenderSettings;
    using CameraCompanion.Media.Video;
    using System;
    using CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.Dewarp;
    using CameraCompanion.Devices;
    using Telvonex.MediaEngine.Services.DisplayAdapter;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices.LensParam;
    using CameraCompanion.Cameras.TiltOrientations;

    internal sealed class StreamConfigurationProvider : IStreamConfigurationProvider
    {
        private readonly IDewarpSupportedCache dewarpSupportedCache;
        private readonly ITiltOrientationService tiltOrientationService;
        private readonly ILensProfileCache lensProfileCache;
        private readonly IDeviceFactory deviceFactory;
        private readonly IDisplayAdapterService displayAdapterService;
        private readonly IRenderingSettings renderingSettings;
        private readonly IUrlBuilder urlBuilder;

        public StreamConfigurationProvider(IDewarpSupportedCache dewarpSupportedCache, ITiltOrientationService tiltOrientationService, ILensProfileCache lensProfileCache, IDeviceFactory deviceFactory, IDisplayAdapterService displayAdapterService, IRenderingSettings renderingSettings, IUrlBuilder urlBuilder)
        {
            this.dewarpSupportedCache = dewarpSupportedCache;
            this.tiltOrientationService = tiltOrientationService;
            this.lensProfileCache = lensProfileCache;
            this.deviceFactory = deviceFactory;
            this.displayAdapterService = displayAdapterService;
            this.renderingSettings = renderingSettings;
            this.urlBuilder = urlBuilder;
        }

        public async Task<StreamConfiguration> GetAsync(ConnectionPoint connectionPoint, CancellationToken ct)
        {
            // The settings value is read once here for the renderer and the source;
            // GetDecoderConfiguration reads it again on its own.
            var renderSettings = this.renderingSettings.Value;
            DecoderConfiguration decoderConfiguration = this.GetDecoderConfiguration();
            // The whole frame is shown, drawn over the brush that GetVideoBackground returns.
            var rendererConfiguration = new RendererConfiguration(FillMode.ShowWhole, renderSettings.RenderMode, GetVideoBackground());
            
            var absoluteUri = this.urlBuilder.CreateLiveUrl(connectionPoint.Identifier);
            var sourceUri = absoluteUri;
            // The source gets the absolute live URL, the video and audio jitter buffer durations
            // and the flag for ignoring frame times in live view.
            var sourceConfiguration = new SourceFilterConfiguration(sourceUri.AbsoluteUri, renderSettings.JitterBufferDuration, renderSettings.JitterBufferDurationAudio, renderSettings.IgnoreFrameTimeInLiveView);

            var serialNumber = connectionPoint.MediaServerInformation.SerialNumber;
            // CancellationToken.None is passed in, so cancelling ct does not stop the tilt
            // orientation lookup.
            VideoTransformConfiguration videoTransformConfiguration = await this.GetVideoTransformConfigurationAsync(serialNumber, CancellationToken.None);

            var streamConfiguration = new StreamConfiguration(false, TimeSpan.Zero, sourceConfiguration, decoderConfiguration, videoTransformConfiguration, rendererConfiguration,
                serialNumber: serialNumber);

            return streamConfiguration;
        }

        /// <summary>
        /// Returns NoVideoTransform unless the camera reports both dewarp and lens parameters and
        /// its tilt orientation is not NotApplicable. Otherwise it builds a dewarp configuration
        /// from the lens profile.
        /// </summary>
        private async Task<VideoTransformConfiguration> GetVideoTransformConfigurationAsync(global::Common.SerialNumber serialNumber, CancellationToken ct)
        {
            DewarpSupport dewarpSupport = await this.dewarpSupportedCache.GetAsync(serialNumber);

            // Both flags are required: a camera with dewarp but no lens parameters gets no
            // transform.
            if (!dewarpSupport.HasDewarp || !dewarpSupport.HasLensParameters)
            {
                return VideoTransformConfiguration.NoVideoTransform;
            }

            TiltOrientation tiltOrientation = await this.tiltOrientationService.GetAsync(serialNumber, ct);
            if (tiltOrientation == TiltOrientation.NotApplicable)
            {
                Log.Warn($"Tilt orientation {nameof(TiltOrientation.NotApplicable)} invalid for dewarping on {serialNumber}.");
                return VideoTransformConfiguration.NoVideoTransform;
            }

            // The lens profile is looked up by the serial number of the device that the factory
            // creates.
            Device device = this.deviceFactory.Create(serialNumber);
            ILensProfile lensProfile = await this.lensProfileCache.GetLensProfileAsync(device.SerialNumber);

            // The cast applies before the doubling, so the Y coordinate is truncated first: 540.7
            // becomes 540, giving a size of 1080. A value below 1 gives 0, and dividing by 0.0 on
            // the next line yields infinite or NaN components instead of an exception.
            var fisheyeImageSize = (int)lensProfile.OpticalCenterY * 2;
            // Each radial distortion coefficient is scaled by the image size; for example, an X of
            // 540 over a size of 1080 gives 0.5.
            var gain = new System.Windows.Media.Media3D.Vector3D(lensProfile.RadialDistortionX, lensProfile.RadialDistortionY, lensProfile.RadialDistortionZ) / (double)fisheyeImageSize;
            // The app's tilt orientation is mapped to the media engine's enum before it is passed
            // in with the gain.
            return new VideoTransformConfiguration(new Telvonex.MediaEngine.Dewarp.DewarpConfiguration(ConvertToTiltOrientation(tiltOrientation), gain, true, null));
        }

        /// <summary>
        /// Uses the first display adapter the service reports, or the default value when it reports
        /// none. The H.264 quality mode is fixed at Default, while the hardware decoding mode and
        /// pixel rate limit come from settings.
        /// </summary>
        private DecoderConfiguration GetDecoderConfiguration()
        {
            RenderingSettingsSerializable settings = this.renderingSettings.Value;

            var adapter = this.displayAdapterService.GetDisplayAdapterInformation().FirstOrDefault();
            var decoderConfiguration = new DecoderConfiguration(adapter, H264QualityMode.Default, settings.HardwareDecodingMode, settings.HardwareDecoderPixelRateLimit, false);

            return decoderConfiguration;
        }

        /// <summary>
        /// Looks up the themed video background in the application resources and falls back to
        /// black in three cases: there is no current Application, the resource is not a
        /// SolidColorBrush, or FindResource throws, which it does when the key is not found. Fatal
        /// exceptions are not caught.
        /// </summary>
        private static SolidColorBrush GetVideoBackground()
        {
            try
            {
                const string key = "Telvonex.Companion.Brushes.Video.Background";
                if (System.Windows.Application.Current?.FindResource(key) is SolidColorBrush background)
                {
                    return background;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Unable to retrieve video background from resource Telvonex.Companion.Brushes.Video.Background. {e}.");
            }

            return Brushes.Black;
        }

        /// <summary>
        /// Maps Ceiling, Desk and Wall by name. Any other value, including NotApplicable, maps to
        /// the engine's NotApplicable.
        /// </summary>
        private static Telvonex.MediaEngine.Dewarp.Data.TiltOrientation ConvertToTiltOrientation(CameraCompanion.Cameras.TiltOrientations.TiltOrientation tiltOrientation)
        {
            switch (tiltOrientation)
            {
                case CameraCompanion.Cameras.TiltOrientations.TiltOrientation.Ceiling:
                    return Telvonex.MediaEngine.Dewarp.Data.TiltOrientation.Ceiling;
                case CameraCompanion.Cameras.TiltOrientations.TiltOrientation.Desk:
                    return Telvonex.MediaEngine.Dewarp.Data.TiltOrientation.Desk;
                case CameraCompanion.Cameras.TiltOrientations.TiltOrientation.Wall:
                    return Telvonex.MediaEngine.Dewarp.Data.TiltOrientation.Wall;
                default:
                    return Telvonex.MediaEngine.Dewarp.Data.TiltOrientation.NotApplicable;
            }
        }
    }
}

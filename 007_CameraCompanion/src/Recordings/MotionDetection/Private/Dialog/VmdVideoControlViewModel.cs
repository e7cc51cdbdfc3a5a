/*
 * Live video view model shown inside the motion detection dialog. It hands all its services to
 * VideoControlViewModelBase and keeps only the default stream profile service for itself. It
 * overrides how the live view configuration is built, so the stream uses the camera's default high
 * profile for the video source this camera represents.
 */
using System.Threading.Tasks;
using TelvonexVideoElementLib;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.LensParam;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Ptz;
using CameraCompanion.Devices.Status;
using CameraCompanion.LiveView;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.Streaming;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Video;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    internal class VmdVideoControlViewModel : VideoControlViewModelBase, IVmdVideoControlViewModel
    {
        private readonly IDefaultStreamProfileService defaultStreamProfileService;

        public VmdVideoControlViewModel(
            VideoControlViewModelParameters parameters,
            IStreamingSessionService streamingSessionService,
            IPtzCapabilitiesCache ptzCapabilitiesCache,
            ITiltOrientationService tiltOrientationService,
            ICameraStatusControlViewModel cameraStatusControlViewModel,
            IUrlBuilder urlBuilder,
            IDefaultStreamProfileService defaultStreamProfileService,
            IReconnectionTimer reconnectionTimer,
            IDeviceStatusService deviceStatusService,
            ITurnVideoTimeoutService turnVideoTimeoutService,
            INativeImageHeightCache nativeImageHeightCache,
            ILensProfileCache lensProfileCache,
            ICloudBridgeService cloudBridgeService,
            INameService nameService) : base(parameters, streamingSessionService, ptzCapabilitiesCache, tiltOrientationService, cameraStatusControlViewModel, urlBuilder,
            defaultStreamProfileService, reconnectionTimer, deviceStatusService, turnVideoTimeoutService, nativeImageHeightCache, lensProfileCache, cloudBridgeService, nameService)
        {
            this.defaultStreamProfileService = defaultStreamProfileService;

            // The stream starts muted, and the quality mode asks for a balance between network use
            // and image quality.
            Volume = 0;
            QualityMode = H264QualityMode.TELVONEX_H264_QUALITY_MODE_OPTIMIZE_NETWORK_AND_IMAGE;
        }

        /// <summary>
        /// Width and height are stored through the Get and Set helpers of the base class and have
        /// no logic of their own here.
        /// </summary>
        public double VideoHeight { get => Get<double>(); set => Set(value); }
        public double VideoWidth { get => Get<double>(); set => Set(value); }

        protected override Task<LiveViewConfig> GetLiveViewConfigAsync()
        {
            // The default profile name is looked up by serial number and video source index, so a
            // camera with several video sources gets the high profile of the source shown here;
            // the same index is cast to ImageIndex for the live view.
            var streamingConfiguration = new MotionDetectionLiveMediaConfiguration(
                defaultStreamProfileService.GetDefaultHighProfileName(Camera.SerialNumber, Camera.VideoSourceIndex),
                Camera.VideoSourceIndex
            );
            // Nothing here needs awaiting, so the configuration is returned as an already
            // completed task.
            return Task.FromResult(new LiveViewConfig(streamingConfiguration, (ImageIndex) Camera.VideoSourceIndex));
        }
    }
}

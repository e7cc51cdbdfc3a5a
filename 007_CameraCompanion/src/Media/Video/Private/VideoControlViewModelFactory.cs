/*
 * Creates video control view models through an injected delegate that turns a parameters object
 * into a StandardVideoControlViewModel. The camera-id overloads look up the camera and fall back
 * to an EmptyCamera when the lookup gives null. They then build parameters with high or low stream
 * quality, the camera's global view-mode area identifier and linked view mode on. The nested view
 * model passes its dependencies to the shared base class, reports false for unlimited streaming
 * over TURN, and builds its live-view configuration from the camera's selected image index.
 */
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.LensParam;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Ptz;
using CameraCompanion.Devices.Status;
using CameraCompanion.LiveView;
using CameraCompanion.LiveView.FullScreen.Private;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.ViewModes;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Cameras.TiltOrientations;
using System.Threading.Tasks;
using CameraCompanion.Media.Streaming;

namespace CameraCompanion.Media.Video.Private
{
    internal class VideoControlViewModelFactory : IVideoControlViewModelFactory
    {
        /// <summary>
        /// Both camera-id overloads pass this as the linked view mode flag; callers who want
        /// another value must use the parameters overload.
        /// </summary>
        private const bool LinkedViewMode = true;
        /// <summary>
        /// The delegate takes only the parameters, so the other constructor arguments of
        /// StandardVideoControlViewModel come from whoever supplies it.
        /// </summary>
        private readonly Func<VideoControlViewModelParameters, StandardVideoControlViewModel> provide;
        private readonly ICameraService cameraService;
        private readonly IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder;

        public VideoControlViewModelFactory(Func<VideoControlViewModelParameters, StandardVideoControlViewModel> provide, ICameraService cameraService, IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder)
        {
            this.provide = provide;
            this.cameraService = cameraService;
            this.viewModeAreaIdentityBuilder = viewModeAreaIdentityBuilder;
        }

        public IVideoControlViewModel Create(VideoControlViewModelParameters parameters)
        {
            return this.provide(parameters);
        }

        public IVideoControlViewModel Create(CameraId cameraId)
        {
            // An unknown id still yields a view model, built for an EmptyCamera and identified
            // from that camera's Id.
            var camera = this.cameraService.TryGetCamera(cameraId) ?? new EmptyCamera();

            var parameters = new VideoControlViewModelParameters(camera, StreamProfileQuality.High, viewModeAreaIdentityBuilder.ToGlobalIdentifier(camera.Id), LinkedViewMode);
            return this.provide(parameters);
        }

        public IVideoControlViewModel CreateWithLowQuality(CameraId cameraId)
        {
            var camera = this.cameraService.TryGetCamera(cameraId) ?? new EmptyCamera();

            // Same as the high-quality overload except for StreamProfileQuality.Low.
            var parameters = new VideoControlViewModelParameters(camera, StreamProfileQuality.Low, viewModeAreaIdentityBuilder.ToGlobalIdentifier(camera.Id), LinkedViewMode);
            return this.provide(parameters);
        }

        internal class StandardVideoControlViewModel : VideoControlViewModelBase
        {
            private readonly ILiveImageService liveImageService;

            public StandardVideoControlViewModel(VideoControlViewModelParameters parameters, IStreamingSessionService streamingSessionService, IPtzCapabilitiesCache ptzCapabilitiesCache, 
                ITiltOrientationService tiltOrientationService, ICameraStatusControlViewModel cameraStatusControlViewModel, IUrlBuilder urlBuilder, IDefaultStreamProfileService defaultStreamProfileService, 
                IReconnectionTimer reconnectionTimer, IDeviceStatusService deviceStatusService, ITurnVideoTimeoutService turnVideoTimeoutService, 
                INativeImageHeightCache nativeImageHeightCache, ILensProfileCache lensProfileCache, ICloudBridgeService cloudBridgeService, 
                INameService nameService, ILiveImageService liveImageService) : 
                base(parameters, streamingSessionService, ptzCapabilitiesCache, tiltOrientationService, cameraStatusControlViewModel, 
                    urlBuilder, defaultStreamProfileService, reconnectionTimer, deviceStatusService, turnVideoTimeoutService, 
                    nativeImageHeightCache, lensProfileCache, cloudBridgeService, nameService)
            {
                this.liveImageService = liveImageService;
            }

            protected override bool AllowUnlimitedStreamingOverTurn => false;

            protected override async Task<LiveViewConfig> GetLiveViewConfigAsync(StreamProfileQuality streamProfileQuality)
            {
                // The index is fetched first because the default profile name depends on it, and
                // the same index is stored in the returned configuration.
                var index = await liveImageService.GetSelectedImageIndexAsync(Camera.Id);
                // The profile name comes from the quality, the serial number and the index, and
                // audio follows the base class's AudioDisabled.
                var liveMediaConfiguration = new LiveMediaConfiguration(DefaultStreamProfileService.GetDefaultProfileName(streamProfileQuality, Camera.SerialNumber, (uint) index), AudioDisabled);
                return new LiveViewConfig(liveMediaConfiguration, index);
            }
        }
    }
}

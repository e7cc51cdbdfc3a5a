/*
 * Drives one preview of a camera stream whose resolution and frame rate can be swapped while the
 * dialog is open. It starts on the camera's default stream profile. ChangeProfileAsync stores the
 * custom values, resets this preview's reported data rate to 0 and restarts live view. From then
 * on GetLiveViewConfigAsync builds a custom configuration from the stored values. Each data rate
 * update from the base class is republished tagged with this instance's own VideoId, which
 * SplitVideoControlViewModel exposes for its high and low previews.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.LensParam;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Ptz;
using CameraCompanion.Devices.Status;
using CameraCompanion.LiveView;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.Streaming;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Video;
using CameraCompanion.Recordings.Playback;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    internal class ProfileVideoControlViewModel : VideoControlViewModelBase, IProfileVideoControlViewModel
    {
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        /// <summary>
        /// Generated once per instance; it tags every data rate this preview reports.
        /// </summary>
        private readonly VideoId videoId = VideoId.NewId();
        private readonly IDataRateObserver dataRateObserver;
        private readonly IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting;
        private readonly IHardwareDecodingSetting hardwareDecodingSetting;

        /// <summary>
        /// Stays true until the first ChangeProfileAsync call; until then live view uses the named
        /// default profile as it is.
        /// </summary>
        private bool isUsingDefaultStreamProfile = true;
        private Resolution resolution;
        private int frameRate;

        public ProfileVideoControlViewModel(VideoControlViewModelParameters parameters, IStreamingSessionService streamingSessionService,
            IPtzCapabilitiesCache ptzCapabilitiesCache, ITiltOrientationService tiltOrientationService,
            ICameraStatusControlViewModel cameraStatusControlViewModel, IUrlBuilder urlBuilder, IDefaultStreamProfileService defaultStreamProfileService,
            IReconnectionTimer reconnectionTimer, IDataRateObserver dataRateObserver, IDeviceStatusService deviceStatusService,
            ITurnVideoTimeoutService turnVideoTimeoutService, INativeImageHeightCache nativeImageHeightCache,
            ILensProfileCache lensProfileCache, ICloudBridgeService cloudBridgeService, IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting,
            IHardwareDecodingSetting hardwareDecodingSetting, INameService nameService)
                : base(parameters, streamingSessionService, ptzCapabilitiesCache, tiltOrientationService, cameraStatusControlViewModel,
                    urlBuilder, defaultStreamProfileService, reconnectionTimer, deviceStatusService, turnVideoTimeoutService, nativeImageHeightCache, lensProfileCache,
                    cloudBridgeService, nameService)
        {
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.dataRateObserver = dataRateObserver;
            this.preferHigherQualityVideoSetting = preferHigherQualityVideoSetting;
            this.hardwareDecodingSetting = hardwareDecodingSetting;
        }

        public VideoId VideoId => videoId;

        /// <summary>
        /// Hardware decoding counts only when both the prefer-higher-quality setting and the
        /// hardware decoding setting are on; otherwise AdapterId reports 0.
        /// </summary>
        public bool IsHardwareDecodingEnabled => preferHigherQualityVideoSetting.Value && hardwareDecodingSetting.Value.IsEnabled;
        public uint AdapterId => IsHardwareDecodingEnabled ? hardwareDecodingSetting.Value.AdapterId : 0;

        public async Task ChangeProfileAsync(Resolution newResolution, int newFrameRate)
        {
            // A frame rate of 0 passes this check, matching the unlimited value that
            // FrameRateViewModel.GetFrameRate returns.
            Parameter.Requires(newFrameRate >= 0);

            resolution = newResolution;
            frameRate = newFrameRate;
            // Cleared before the restart, so the restart already uses the custom values.
            isUsingDefaultStreamProfile = false;

            // Publishing 0 first clears the previous profile's rate while the stream restarts.
            dataRateObserver.OnNext(new VideoDataRate(videoId, 0));

            await RestartLiveViewAsync();
        }

        protected override Task<LiveViewConfig> GetLiveViewConfigAsync()
        {
            // The default profile name is looked up in both modes; the custom configuration
            // combines it with the stored resolution and frame rate.
            var profileName = defaultStreamProfileService.GetDefaultProfileName(StreamProfileQuality, Camera.SerialNumber, Camera.VideoSourceIndex);
            ILiveMediaConfiguration liveMediaConfiguration = isUsingDefaultStreamProfile
                ? new LiveMediaConfiguration(profileName, false)
                : new CustomLiveMediaConfiguration(profileName, resolution, frameRate);

            // The camera's video source index is cast to serve as the image index of the live
            // view.
            return Task.FromResult(new LiveViewConfig(liveMediaConfiguration, (ImageIndex)Camera.VideoSourceIndex));
        }

        protected override void UpdateDataRate(DataRate dataRate)
        {
            dataRateObserver.OnNext(new VideoDataRate(videoId, dataRate.CurrentDataRate));
        }

        private async Task RestartLiveViewAsync()
        {
            StopLiveView();
            await StartLiveViewAsync();
        }
    }
}

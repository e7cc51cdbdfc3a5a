/*
 * Backs a side-by-side preview of one camera's high and low stream profiles. The constructor
 * creates one ProfileVideoControlViewModel per quality, each with its own status view model. It
 * then subscribes to the shared profile settings stream twice: high resolutions go to the high
 * preview and low resolutions to the low one. Each branch is throttled by the profile change
 * delay. While settings keep changing, only the last value after a 400 ms pause restarts that
 * preview's live view.
 */
using System;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Video;
using CameraCompanion.Media.ViewModes;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    internal class SplitVideoControlViewModel : ViewModelBase, ISplitVideoControlViewModel
    {
        private const bool LinkedViewMode = true;
        private readonly Func<VideoControlViewModelParameters, IProfileVideoControlViewModel> profileVideoProvider;
        private readonly IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder;

        public SplitVideoControlViewModel(Camera camera, IObservableProfileSettings observableProfileSettings,
            IProfileChangeDelay profileChangeDelay, Func<VideoControlViewModelParameters, IProfileVideoControlViewModel> profileVideoProvider,
            IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder)
        {
            Parameter.RequiresNotNull(camera);

            this.profileVideoProvider = profileVideoProvider;
            this.viewModeAreaIdentityBuilder = viewModeAreaIdentityBuilder;
            // The create helpers also fill HighCameraStatusControlViewModel and
            // LowCameraStatusControlViewModel as a side effect.
            HighProfileCameraViewModel = CreateHighProfileCamera(camera);
            LowProfileCameraViewModel = CreateLowProfileCamera(camera);

            // A resolution that is neither IsHigh nor IsLow reaches no preview.
            // DistinctUntilChanged compares ProfileData instances by reference, since that class
            // defines no equality of its own.
            observableProfileSettings
                .Where(profileData => profileData.Resolution.IsHigh)
                .Throttle(profileChangeDelay.Delay)
                .DistinctUntilChanged()
                .Subscribe(profileData =>
                {
                    // The returned task is handed to FailOnFaulted rather than awaited, because
                    // the subscription callback is synchronous.
                    HighProfileCameraViewModel.ChangeProfileAsync(profileData.Resolution, profileData.FrameRate).FailOnFaulted();
                });

            observableProfileSettings
                .Where(profileData => profileData.Resolution.IsLow)
                .Throttle(profileChangeDelay.Delay)
                .DistinctUntilChanged()
                .Subscribe(profileData =>
                {
                    LowProfileCameraViewModel.ChangeProfileAsync(profileData.Resolution, profileData.FrameRate).FailOnFaulted();
                });
        }

        public IProfileVideoControlViewModel HighProfileCameraViewModel
        {
            get => Get<IProfileVideoControlViewModel>();
            private set => Set(value);
        }

        public IProfileVideoControlViewModel LowProfileCameraViewModel
        {
            get => Get<IProfileVideoControlViewModel>();
            private set => Set(value);
        }
        public ICameraStatusControlViewModel HighCameraStatusControlViewModel
        {
            get => Get<ICameraStatusControlViewModel>();
            private set => Set(value);
        }
        public ICameraStatusControlViewModel LowCameraStatusControlViewModel
        {
            get => Get<ICameraStatusControlViewModel>();
            private set => Set(value);
        }

        /// <summary>
        /// Returns the id that the high preview stamps on its reported data rates.
        /// </summary>
        public VideoId GetHighVideoId()
        {
            return HighProfileCameraViewModel.VideoId;
        }

        public VideoId GetLowVideoId()
        {
            return LowProfileCameraViewModel.VideoId;
        }

        private IProfileVideoControlViewModel CreateHighProfileCamera(Camera camera)
        {
            // Passes high quality, a global area identifier built from the camera id and the flag
            // values shown; the low helper passes the same values except for the quality.
            var highVideoControlViewModel = profileVideoProvider(new VideoControlViewModelParameters(camera,
                CameraCompanion.Media.StreamProfiles.StreamProfileQuality.High, viewModeAreaIdentityBuilder.ToGlobalIdentifier(camera.Id), true, false, false, false, false));

            HighCameraStatusControlViewModel = highVideoControlViewModel.CameraStatusControlViewModel;
            return highVideoControlViewModel;
        }

        private IProfileVideoControlViewModel CreateLowProfileCamera(Camera camera)
        {
            var lowVideoControlViewModel = profileVideoProvider(new VideoControlViewModelParameters(camera, 
                CameraCompanion.Media.StreamProfiles.StreamProfileQuality.Low, viewModeAreaIdentityBuilder.ToGlobalIdentifier(camera.Id), true, false, false, false, false));

            LowCameraStatusControlViewModel = lowVideoControlViewModel.CameraStatusControlViewModel;
            return lowVideoControlViewModel;
        }
    }
}

/*
 * Backs the video settings dialog by combining a split-video control view model for the camera
 * with a profile settings control view model. The split-video view model is created first, because
 * its high and low video ids go into the profile settings parameters. OK is enabled only while
 * both a high and a low resolution are selected. The new stream profiles are read from the profile
 * settings view model.
 */
using Common.Help;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.ConsistentDialogs;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo;
using CameraCompanion.Properties;
using System;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal class VideoSettingsDialogViewModel : ConsistentDialogViewModelBase, IVideoSettingsDialogViewModel
    {
        public VideoSettingsDialogViewModel(VideoSettingsDialogParameters videoSettingsDialogParameters,
            IHelpService helpService, IVideoSettingsDialogSettings videoDialogSettings,
            Func<ProfileSettingsControlViewModelParameters, IProfileSettingsControlViewModel> provider,
            Func<Camera, ISplitVideoControlViewModel> splitVideoControlViewModelProvider)
            : base(videoDialogSettings, helpService, HelpId.VideoSettings)
        {
            Parameter.RequiresNotNull(videoSettingsDialogParameters);

            SerialNumber = videoSettingsDialogParameters.SerialNumber;

            // Must be created before the parameters below, which call GetHighVideoId and
            // GetLowVideoId on it.
            SplitVideoControlViewModel = splitVideoControlViewModelProvider(videoSettingsDialogParameters.Camera);

            var parameters = new ProfileSettingsControlViewModelParameters(videoSettingsDialogParameters.LowStreamProfile,
                videoSettingsDialogParameters.HighStreamProfile, videoSettingsDialogParameters.SupportedResolutions,
                SplitVideoControlViewModel.GetHighVideoId(), SplitVideoControlViewModel.GetLowVideoId(),
                videoSettingsDialogParameters.IsUnlimitedFpsSupported);

            ProfileSettingsControlViewModel = provider(parameters);
        }

        public global::Common.SerialNumber SerialNumber { get; }

        public ISplitVideoControlViewModel SplitVideoControlViewModel { get; }

        public IProfileSettingsControlViewModel ProfileSettingsControlViewModel { get; }

        /// <summary>
        /// The setter notifies all properties, so the computed ShowHideSettingsTooltip refreshes
        /// along with the flag.
        /// </summary>
        public bool IsHidingSettings
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public string ShowHideSettingsTooltip
            => IsHidingSettings ? Resources.VideoSettingsDialog_ShowSettings : Resources.VideoSettingsDialog_HideSettings;

        public StreamProfile GetNewHighStreamProfile()
        {
            return ProfileSettingsControlViewModel.GetNewHighStreamProfile();
        }

        public StreamProfile GetNewLowStreamProfile()
        {
            return ProfileSettingsControlViewModel.GetNewLowStreamProfile();
        }

        /// <summary>
        /// Guards GetNew*StreamProfile, which dereference the selected resolutions; the
        /// null-conditional also covers the moment before the profile settings view model is
        /// assigned.
        /// </summary>
        protected override bool OnOkCanExecute(object parameter)
        {
            return ProfileSettingsControlViewModel?.SelectedHighResolution != null &&
                   ProfileSettingsControlViewModel?.SelectedLowResolution != null;
        }
    }
}

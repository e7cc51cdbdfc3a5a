/*
 * Holds the constructor inputs for ProfileSettingsControlViewModel as read-only properties.
 * VideoSettingsDialogViewModel fills it with the dialog's profiles and resolutions and with the
 * video ids taken from the split-video control.
 */
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Media.StreamingSessions;
using System.Collections.Generic;

using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal class ProfileSettingsControlViewModelParameters
    {
        public ProfileSettingsControlViewModelParameters(StreamProfile lowStreamProfile, StreamProfile highStreamProfile,
            IEnumerable<Resolution> supportedResolutions, VideoId highVideoId, VideoId lowVideoId,
            bool isUnlimitedFpsSupported)
        {
            // Only the two profiles and the resolution sequence are checked for null; the video
            // ids and the flag are stored as given.
            Parameter.RequiresNotNull(lowStreamProfile);
            Parameter.RequiresNotNull(highStreamProfile);
            Parameter.RequiresNotNull(supportedResolutions);

            LowStreamProfile = lowStreamProfile;
            HighStreamProfile = highStreamProfile;
            // The sequence is stored without copying; ProfileSettingsControlViewModel takes its
            // own snapshot of it.
            SupportedResolutions = supportedResolutions;
            HighVideoId = highVideoId;
            LowVideoId = lowVideoId;
            IsUnlimitedFpsSupported = isUnlimitedFpsSupported;
        }

        public StreamProfile LowStreamProfile { get; }
        public StreamProfile HighStreamProfile { get; }
        public IEnumerable<Resolution> SupportedResolutions { get; }
        public VideoId HighVideoId { get; }
        public VideoId LowVideoId { get; }
        public bool IsUnlimitedFpsSupported { get; }
    }
}

/*
 * Builds a user-facing text for a stream profile from its resolution and frame rate. It picks the
 * high or low profile template by whether the profile name contains the default high-profile
 * prefix, which is read once at construction.
 */
using System;
using System.Globalization;
using CameraCompanion.Properties;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal class ProfileDescriptionBuilder : IProfileDescriptionBuilder
    {
        private readonly string highProfileNamePrefix;

        public ProfileDescriptionBuilder(IDefaultStreamProfileService defaultStreamProfileService)
        {
            highProfileNamePrefix = defaultStreamProfileService.DefaultHighProfileNamePrefix;
        }

        public string GetProfileDescription(StreamProfile streamProfile)
        {
            if (streamProfile == null)
            {
                return string.Empty;
            }

            var resolutionText = streamProfile.VideoResolution.ToString();

            string frameRateText;
            // A frame rate of 0 is shown with the resource text for the maximum rate instead of
            // the number.
            if (streamProfile.FrameRate == 0)
            {
                frameRateText = Resources.MaxFrameRate;
            }
            else
            {
                frameRateText = streamProfile.FrameRate.ToString(CultureInfo.InvariantCulture);
            }

            // Any name lacking the prefix, not only an explicitly low one, gets the low-profile
            // template.
            if (!streamProfile.Name.Contains(highProfileNamePrefix))
            {
                return Resources.RecordingSettingViewModel_LowProfile.FormatUI(resolutionText, frameRateText);
            }

            return Resources.RecordingSettingViewModel_HighProfile.FormatUI(resolutionText, frameRateText);
        }
    }
}

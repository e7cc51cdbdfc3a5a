/*
 * Persists the video settings dialog's window properties per user. It starts from a newly
 * constructed WindowPropertiesSerializable.
 */
using CameraCompanion.Common.UI.ConsistentDialogs;
using CameraCompanion.Recordings.Profiles.Settings;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class VideoSettingsDialogSettings : UserSetting<WindowPropertiesSerializable>, IVideoSettingsDialogSettings
    {
        public VideoSettingsDialogSettings() : base(new WindowPropertiesSerializable())
        {
        }
    }
}

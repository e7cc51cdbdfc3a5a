/*
 * A read-write setting holding serializable window properties for the video settings dialog.
 */
using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal interface IVideoSettingsDialogSettings : IReadWriteSetting<WindowPropertiesSerializable>
    {
    }
}

using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal interface IVideoSettingsDialogSettings : IReadWriteSetting<WindowPropertiesSerializable>
    {
    }
}

/*
 * A read-write setting holding serializable window properties for the image settings dialog.
 */
using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface IImageSettingsDialogSettings : IReadWriteSetting<WindowPropertiesSerializable>
    {
    }
}

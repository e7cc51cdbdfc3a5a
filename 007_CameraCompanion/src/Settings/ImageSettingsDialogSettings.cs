/*
 * Persists the image settings dialog's window properties per user. It starts from a newly
 * constructed WindowPropertiesSerializable.
 */
using CameraCompanion.Cameras.ImageSettings.Private;
using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ImageSettingsDialogSettings : UserSetting<WindowPropertiesSerializable>, IImageSettingsDialogSettings
    {
        public ImageSettingsDialogSettings() : base(new WindowPropertiesSerializable())
        {
        }
    }
}

/*
 * Applies default overlay settings asynchronously, given the two boolean settings that say whether
 * custom date and time formats are enabled.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal interface IDefaultOverlaySettingsApplier
    {
        Task ApplyDefaultOverlaySettingsAsync(
            BoolImageSetting customDateFormatEnabled,
            BoolImageSetting customTimeFormatEnabled);
    }
}

/*
 * Builds overlay view models from OverlaySettings: booleans for showing text and for showing date
 * and time together, a string for the text itself, and enums for the date and time formats.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal interface IOverlaySettingsViewModelsProvider
    {
        BoolImageSettingViewModel ProvideShowTextViewModel(OverlaySettings settings);
        StringImageSettingViewModel ProvideOverlayTextViewModel(OverlaySettings settings);
        EnumImageSettingViewModel ProvideDateFormatViewModel(OverlaySettings settings);
        EnumImageSettingViewModel ProvideTimeFormatViewModel(OverlaySettings settings);
        BoolImageSettingViewModel ProvideShowDateAndTimeViewModel(OverlaySettings settings);
    }
}

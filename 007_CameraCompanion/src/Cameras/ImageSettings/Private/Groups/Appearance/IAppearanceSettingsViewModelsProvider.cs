/*
 * Builds the view model for each appearance setting from an AppearanceSettings instance.
 * Saturation, contrast, brightness and sharpness come back as integer view models, while white
 * balance and orientation come back as enum view models.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
    internal interface IAppearanceSettingsViewModelsProvider
    {
        IntegerImageSettingViewModel ProvideSaturationViewModel(AppearanceSettings settings);
        IntegerImageSettingViewModel ProvideContrastViewModel(AppearanceSettings settings);
        IntegerImageSettingViewModel ProvideBrightnessViewModel(AppearanceSettings settings);
        IntegerImageSettingViewModel ProvideSharpnessViewModel(AppearanceSettings settings);
        EnumImageSettingViewModel ProvideWhiteBalanceViewModel(AppearanceSettings settings);
        EnumImageSettingViewModel ProvideOrientationViewModel(AppearanceSettings settings);
    }
}

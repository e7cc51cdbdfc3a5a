/*
 * Builds one view model per exposure setting from ExposureSettings, with the kind following the
 * setting. Flicker control, max shutter and max gain are enums; blur-noise trade-off, exposure
 * level and dynamic contrast level are integers; wide dynamic range and dynamic contrast enabled
 * are booleans.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Exposure
{
    internal interface IExposureSettingsViewModelsProvider
    {
        EnumImageSettingViewModel ProvideFlickerControlViewModel(ExposureSettings settings);
        IntegerImageSettingViewModel ProvideBlurNoiseTradeOffViewModel(ExposureSettings settings);
        EnumImageSettingViewModel ProvideMaxShutterViewModel(ExposureSettings settings);
        EnumImageSettingViewModel ProvideMaxGainViewModel(ExposureSettings settings);
        IntegerImageSettingViewModel ProvideExposureLevelViewModel(ExposureSettings settings);
        BoolImageSettingViewModel ProvideWideDynamicRangeViewModel(ExposureSettings settings);
        BoolImageSettingViewModel ProvideDynamicContrastEnabledViewModel(ExposureSettings settings);
        IntegerImageSettingViewModel ProvideDynamicContrastLevelViewModel(ExposureSettings settings);
    }
}

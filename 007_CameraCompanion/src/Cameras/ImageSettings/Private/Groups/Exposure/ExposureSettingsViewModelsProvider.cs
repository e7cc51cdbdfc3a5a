/*
 * Creates the eight exposure setting view models through the shared image setting view model
 * provider. Each method wraps one setting from ExposureSettings in an
 * ImageSettingViewModelParameter with the injected change handler, a localized name and
 * listenToParameterChanges set to false, and returns the provider's result. Only wide dynamic
 * range is reshaped first: its enum setting is converted into a bool setting before being wrapped.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using CameraCompanion.Properties;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Exposure
{
    internal class ExposureSettingsViewModelsProvider : IExposureSettingsViewModelsProvider
    {
        /// <summary>
        /// A single handler instance is shared by every view model made here.
        /// </summary>
        private readonly IParamImageSettingsChangedHandler paramImageSettingsChangedHandler;
        private readonly IImageSettingViewModelProvider imageSettingViewModelProvider;

        public ExposureSettingsViewModelsProvider(
            IParamImageSettingsChangedHandler paramImageSettingsChangedHandler,
            IImageSettingViewModelProvider imageSettingViewModelProvider)
        {
            this.paramImageSettingsChangedHandler = paramImageSettingsChangedHandler;
            this.imageSettingViewModelProvider = imageSettingViewModelProvider;
        }

        public EnumImageSettingViewModel ProvideFlickerControlViewModel(ExposureSettings settings)
        {
            // Enum settings are wrapped with a string value type, integer settings with int? and
            // bool settings with bool?. The same pattern repeats in each of the eight methods.
            return imageSettingViewModelProvider.Provide(
                new ImageSettingViewModelParameter<EnumImageSetting, string>(
                   paramImageSettingsChangedHandler: paramImageSettingsChangedHandler,
                   name: Resources.ExposureSetting_FlickerControl,
                   imageSetting: settings.FlickerControl,
                   listenToParameterChanges: false));
        }

        /// <summary>
        /// Blur-noise trade-off and exposure level are integer settings passed through unchanged.
        /// </summary>
        public IntegerImageSettingViewModel ProvideBlurNoiseTradeOffViewModel(ExposureSettings settings)
        {
            return imageSettingViewModelProvider.Provide(
                new ImageSettingViewModelParameter<IntegerImageSetting, int?>(
                   paramImageSettingsChangedHandler: paramImageSettingsChangedHandler,
                   name: Resources.ExposureSetting_BlurNoiseTradeOff,
                   imageSetting: settings.BlurNoiseTradeOff,
                   listenToParameterChanges: false));
        }

        public EnumImageSettingViewModel ProvideMaxShutterViewModel(ExposureSettings settings)
        {
            return imageSettingViewModelProvider.Provide(
                new ImageSettingViewModelParameter<EnumImageSetting, string>(
                   paramImageSettingsChangedHandler: paramImageSettingsChangedHandler,
                   name: Resources.ExposureSetting_MaxShutter,
                   imageSetting: settings.MaxShutter,
                   listenToParameterChanges: false));
        }

        public EnumImageSettingViewModel ProvideMaxGainViewModel(ExposureSettings settings)
        {
            return imageSettingViewModelProvider.Provide(
                new ImageSettingViewModelParameter<EnumImageSetting, string>(
                   paramImageSettingsChangedHandler: paramImageSettingsChangedHandler,
                   name: Resources.ExposureSetting_MaxGain,
                   imageSetting: settings.MaxGain,
                   listenToParameterChanges: false));
        }

        public IntegerImageSettingViewModel ProvideExposureLevelViewModel(ExposureSettings settings)
        {
            return imageSettingViewModelProvider.Provide(
                new ImageSettingViewModelParameter<IntegerImageSetting, int?>(
                   paramImageSettingsChangedHandler: paramImageSettingsChangedHandler,
                   name: Resources.ExposureSetting_ExposureLevel,
                   imageSetting: settings.ExposureLevel,
                   listenToParameterChanges: false));
        }

        public BoolImageSettingViewModel ProvideWideDynamicRangeViewModel(ExposureSettings settings)
        {
            // Unlike the other seven, this setting is converted before wrapping. The view model
            // therefore receives a BoolImageSetting rather than the parsed enum setting.
            return imageSettingViewModelProvider.Provide(
                new ImageSettingViewModelParameter<BoolImageSetting, bool?>(
                   paramImageSettingsChangedHandler: paramImageSettingsChangedHandler,
                   name: Resources.ExposureSetting_WideDynamicRange,
                   imageSetting: ConvertWideDynanicRangeImageSettingToBoolImageSetting(settings.WideDynamicRange),
                   listenToParameterChanges: false));
        }

        // Latest nighttime cameras has four options "off, on, wdr1, wdr2" while other
        // cameras have "off, on". The two different parameters toggling WDR. In the case
        // "wdr1" or "wdr2" is selected the "on" value will be ignored.
        private static BoolImageSetting ConvertWideDynanicRangeImageSettingToBoolImageSetting(
           EnumImageSetting enumImageSetting)
        {
            // The on/off pair is tried first and kept whenever it reports IsSupported, so the
            // wdr1/off pair is used only when that first conversion is unsupported.
            BoolImageSetting setting = enumImageSetting.EnumToBoolImageSetting("on", "off");
            // If the wdr1/off conversion is also unsupported, that second result is returned as
            // is, with no further check.
            return setting.IsSupported
               ? setting
               : enumImageSetting.EnumToBoolImageSetting("wdr1", "off");
        }

        public BoolImageSettingViewModel ProvideDynamicContrastEnabledViewModel(ExposureSettings settings)
        {
            // Dynamic contrast is already a bool setting in ExposureSettings and is wrapped
            // directly, without the WDR conversion.
            return imageSettingViewModelProvider.Provide(
                new ImageSettingViewModelParameter<BoolImageSetting, bool?>(
                   paramImageSettingsChangedHandler: paramImageSettingsChangedHandler,
                   name: Resources.ExposureSetting_DynamicContrast,
                   imageSetting: settings.DynamicContrastEnabled,
                   listenToParameterChanges: false));
        }

        public IntegerImageSettingViewModel ProvideDynamicContrastLevelViewModel(ExposureSettings settings)
        {
            // The level is a separate integer setting; enabling dynamic contrast and setting its
            // level are not linked here.
            return imageSettingViewModelProvider.Provide(
                new ImageSettingViewModelParameter<IntegerImageSetting, int?>(
                   paramImageSettingsChangedHandler: paramImageSettingsChangedHandler,
                   name: Resources.ExposureSetting_DynamicContrastLevel,
                   imageSetting: settings.DynamicContrastLevel,
                   listenToParameterChanges: false));
        }
    }
}

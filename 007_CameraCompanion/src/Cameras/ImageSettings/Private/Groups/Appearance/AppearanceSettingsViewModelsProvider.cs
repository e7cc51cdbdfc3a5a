/*
 * Turns each parsed appearance setting into its editor view model. Every method wraps one setting
 * in an ImageSettingViewModelParameter together with the shared change handler and a localized
 * label, then hands it to the view model provider. The parameter's second type argument is int?
 * for the four integer settings and string for the two enum settings.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using IntegerImageSettingViewModel = CameraCompanion.Cameras.ImageSettings.Private.Controls.IntegerImageSettingViewModel;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
    class AppearanceSettingsViewModelsProvider : IAppearanceSettingsViewModelsProvider
    {
        /// <summary>
        /// Shared by every view model this class creates, so all six editors report changes through
        /// the same handler.
        /// </summary>
        private readonly IParamImageSettingsChangedHandler paramImageSettingsChangedHandler;
        /// <summary>
        /// Builds the editor itself; this class only assembles the parameters it needs.
        /// </summary>
        private readonly IImageSettingViewModelProvider imageSettingViewModelProvider;

        public AppearanceSettingsViewModelsProvider(IParamImageSettingsChangedHandler paramImageSettingsChangedHandler,
            IImageSettingViewModelProvider imageSettingViewModelProvider)
        {
            this.paramImageSettingsChangedHandler = paramImageSettingsChangedHandler;
            this.imageSettingViewModelProvider = imageSettingViewModelProvider;
        }

        /// <summary>
        /// The four integer methods differ only in their label resource and in which property of
        /// settings they read.
        /// </summary>
        public IntegerImageSettingViewModel ProvideSaturationViewModel(AppearanceSettings settings)
        {
            var imageSettingParameter = new ImageSettingViewModelParameter<IntegerImageSetting, int?>(
                paramImageSettingsChangedHandler, Properties.Resources.AppearanceSetting_Saturation, settings.Saturation);

            return imageSettingViewModelProvider.Provide(imageSettingParameter);
        }

        public IntegerImageSettingViewModel ProvideContrastViewModel(AppearanceSettings settings)
        {
            var imageSettingParameter = new ImageSettingViewModelParameter<IntegerImageSetting, int?>(
                paramImageSettingsChangedHandler, Properties.Resources.AppearanceSetting_Contrast, settings.Contrast);

            return imageSettingViewModelProvider.Provide(imageSettingParameter);
        }

        public IntegerImageSettingViewModel ProvideBrightnessViewModel(AppearanceSettings settings)
        {
            var imageSettingParameter = new ImageSettingViewModelParameter<IntegerImageSetting, int?>(
                paramImageSettingsChangedHandler, Properties.Resources.AppearanceSetting_Brightness, settings.Brightness);

            return imageSettingViewModelProvider.Provide(imageSettingParameter);
        }

        public IntegerImageSettingViewModel ProvideSharpnessViewModel(AppearanceSettings settings)
        {
            var imageSettingParameter = new ImageSettingViewModelParameter<IntegerImageSetting, int?>(
                paramImageSettingsChangedHandler, Properties.Resources.AppearanceSetting_Sharpness, settings.Sharpness);

            return imageSettingViewModelProvider.Provide(imageSettingParameter);
        }

        public EnumImageSettingViewModel ProvideWhiteBalanceViewModel(AppearanceSettings settings)
        {
            // Enum settings carry their values as strings.
            var imageSettingParameter = new ImageSettingViewModelParameter<EnumImageSetting, string>(
                paramImageSettingsChangedHandler, Properties.Resources.AppearanceSetting_WhiteBalance, settings.WhiteBalance);
            
            return imageSettingViewModelProvider.Provide(imageSettingParameter);
        }

        public EnumImageSettingViewModel ProvideOrientationViewModel(AppearanceSettings settings)
        {
            // Orientation is the only setting built with supportsInvertedValue set to true; the
            // other five leave that optional argument at its default.
            var imageSettingParameter = new ImageSettingViewModelParameter<EnumImageSetting, string>(
                paramImageSettingsChangedHandler, Properties.Resources.AppearanceSetting_Orientation, settings.Orientation, 
                supportsInvertedValue: true);
            
            return imageSettingViewModelProvider.Provide(imageSettingParameter);
        }
    }
}

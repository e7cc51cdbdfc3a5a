/*
 * Creates the view models that edit privacy-mask settings. Each method wraps one setting in an
 * ImageSettingViewModelParameter, together with the shared change handler, a localized label and
 * false as the last argument. It then asks the generic IImageSettingViewModelProvider for the
 * matching view model, so edits to any of them are reported through the same handler.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.Setting;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using CameraCompanion.Properties;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal sealed class PrivacyMaskSettingsViewModelProvider : IPrivacyMaskSettingsViewModelProvider
    {
        private readonly IParamImageSettingsChangedHandler paramImageSettingsChangedHandler;
        private readonly IImageSettingViewModelProvider imageSettingViewModelProvider;

        public PrivacyMaskSettingsViewModelProvider(IParamImageSettingsChangedHandler paramImageSettingsChangedHandler, IImageSettingViewModelProvider imageSettingViewModelProvider)
        {
            this.paramImageSettingsChangedHandler = paramImageSettingsChangedHandler;
            this.imageSettingViewModelProvider = imageSettingViewModelProvider;
        }

        /// <summary>
        /// Color lives on the collection, not on a single window, so this takes the whole
        /// PrivacyMaskSettingsCollection.
        /// </summary>
        public EnumImageSettingViewModel ProvideColorViewModel(PrivacyMaskSettingsCollection setting)
        {
            var parameter = new ImageSettingViewModelParameter<EnumImageSetting, string>(paramImageSettingsChangedHandler, Resources.PrivacyMaskSettings_MaskWindowColor, setting.Color, false);
            return imageSettingViewModelProvider.Provide(parameter);
        }

        public StringImageSettingViewModel ProvideNameViewModel(PrivacyMaskSettings setting)
        {
            var parameter = new ImageSettingViewModelParameter<StringImageSetting, string>(paramImageSettingsChangedHandler, Resources.PrivacyMaskSettings_MaskWindowName, setting.Name, false);
            return imageSettingViewModelProvider.Provide(parameter);
        }

        public BoolImageSettingViewModel ProvideIsEnabledViewModel(PrivacyMaskSettings setting)
        {
            var parameter = new ImageSettingViewModelParameter<BoolImageSetting, bool?>(paramImageSettingsChangedHandler, Resources.PrivacyMaskSettings_UseMaskWindow, setting.IsEnabled, false);
            return imageSettingViewModelProvider.Provide(parameter);
        }

        /// <summary>
        /// The X, Y, width and height settings are combined into one RectangularMaskImageSetting
        /// whose value type is MaskPosition. One control then edits the window's rectangle instead
        /// of four separate fields.
        /// </summary>
        public RectangularMaskImageSettingViewModel ProvideImageSettingViewModel(PrivacyMaskSettings settings)
        {
            var parameter = new ImageSettingViewModelParameter<RectangularMaskImageSetting, MaskPosition>(
                paramImageSettingsChangedHandler,
                Resources.PrivacyMaskSettings_Position,
                new RectangularMaskImageSetting(settings.PositionX, settings.PositionY, settings.Width, settings.Height),
                false);
            return imageSettingViewModelProvider.Provide(parameter);
        }
    }
}

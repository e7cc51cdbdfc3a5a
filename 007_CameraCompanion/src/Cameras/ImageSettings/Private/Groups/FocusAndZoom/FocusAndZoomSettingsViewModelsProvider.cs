/*
 * Builds the setting view models for the focus and zoom tab from a parsed FocusAndZoomSettings.
 * Each method wraps one setting, a localized label and a change handler in an
 * ImageSettingViewModelParameter, then hands it to the shared view model provider. There are two
 * families of methods. The PTZ ones route user changes through the PTZ handler, and the optics
 * setup ones route them through the optics setup handler. Both families wrap the same Zoom and
 * Focus objects.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom
{
    using Controls;
    using Properties;
    using SettingTypes;

    internal class FocusAndZoomSettingsViewModelsProvider : IFocusAndZoomSettingsViewModelsProvider
    {
        /// <summary>
        /// Receives changes from the PTZ zoom, focus and autofocus view models.
        /// </summary>
        private readonly IPtzImageSettingsChangedHandler ptzImageSettingsChangedHandler;

        /// <summary>
        /// Receives changes from the optics setup zoom and focus view models. There is no optics
        /// setup variant for autofocus.
        /// </summary>
        private readonly IOpticsSetupImageSettingsChangedHandler _opticsSetupImageSettingsChangedHandler;

        private readonly IImageSettingViewModelProvider imageSettingViewModelProvider;

        public FocusAndZoomSettingsViewModelsProvider(IPtzImageSettingsChangedHandler ptzImageSettingsChangedHandler,
            IOpticsSetupImageSettingsChangedHandler opticsSetupImageSettingsChangedHandler,
            IImageSettingViewModelProvider imageSettingViewModelProvider)
        {
            this.ptzImageSettingsChangedHandler = ptzImageSettingsChangedHandler;
            this._opticsSetupImageSettingsChangedHandler = opticsSetupImageSettingsChangedHandler;
            this.imageSettingViewModelProvider = imageSettingViewModelProvider;
        }

        /// <summary>
        /// Every method here passes false as the last parameter argument. The overlay provider
        /// passes true at that position.
        /// </summary>
        public IntegerImageSettingViewModel ProvidePtzZoomViewModel(FocusAndZoomSettings settings)
        {
            var viewModelParameters = new ImageSettingViewModelParameter
                <IntegerImageSetting, int?>(ptzImageSettingsChangedHandler, Resources.FocusAndZoomSetting_Zoom,
                settings.Zoom, false);

            return imageSettingViewModelProvider.Provide(viewModelParameters);
        }

        public  IntegerImageSettingViewModel ProvidePtzFocusViewModel(FocusAndZoomSettings settings)
        {
            var viewModelParameters = new ImageSettingViewModelParameter
                <IntegerImageSetting, int?>(ptzImageSettingsChangedHandler,
                Resources.FocusAndZoomSetting_Focus, settings.Focus, false);

            return imageSettingViewModelProvider.Provide(viewModelParameters);
        }

        public BoolImageSettingViewModel ProvidePtzAutofocusViewModel(FocusAndZoomSettings settings)
        {
            var viewModelParameters = new ImageSettingViewModelParameter
                <BoolImageSetting, bool?>(ptzImageSettingsChangedHandler,
                Resources.FocusAndZoomSetting_Autofocus, settings.Autofocus, false);

            return imageSettingViewModelProvider.Provide(viewModelParameters);
        }

        /// <summary>
        /// This method takes the same settings.Zoom as ProvidePtzZoomViewModel, but changes are
        /// sent to the optics setup handler instead of the PTZ handler.
        /// </summary>
        public IntegerImageSettingViewModel
            ProvideOpticsSetupZoomViewModel(FocusAndZoomSettings settings)
        {
            var viewModelParameters = new ImageSettingViewModelParameter
                <IntegerImageSetting, int?>(_opticsSetupImageSettingsChangedHandler, Resources.FocusAndZoomSetting_Zoom,
                settings.Zoom, false);

            return imageSettingViewModelProvider.Provide(viewModelParameters);
        }

        public  IntegerImageSettingViewModel
            ProvideOpticsSetupFocusViewModel(FocusAndZoomSettings settings)
        {
            var viewModelParameters = new ImageSettingViewModelParameter
                <IntegerImageSetting, int?>(_opticsSetupImageSettingsChangedHandler,
                Resources.FocusAndZoomSetting_Focus, settings.Focus, false);

            return imageSettingViewModelProvider.Provide(viewModelParameters);
        }
    }
}

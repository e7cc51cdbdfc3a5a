/*
 * Builds the focus and zoom group view model. It uses either the optics-setup variant or the PTZ
 * variant for parsing, zoom and focus. Autofocus always comes from PTZ.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom
{
    using Telvonex.UI.Mvvm;

    using CameraCompanion.Cameras.FocusAndZoom;

    using OpticsSetup;

    internal partial class FocusAndZoomControlViewModel
    {
        /// <summary>
        /// A camera with the optics setup CGI is read and driven through optics setup, any other
        /// through PTZ.
        /// </summary>
        public FocusAndZoomControlViewModel(
            ImageSettingsGroupParameters groupParameters,
            PtzFocusAndZoomSettingsParser ptzParser,
            OpticsSetupSettingsParser opticsSetupParser,
            IFocusAndZoomSettingsViewModelsProvider provider,
            IOpticsService opticsService)
            : base(groupParameters, groupParameters.OpticsSetupCapabilities.IsOpticsSetupCgiSupported
                ? (IImageSettingsGroupParser<FocusAndZoomSettings>)opticsSetupParser
                : ptzParser)
        {
            // Kept for the view model's other members; the base constructor has already received
            // the parameters.
            this.groupParameters = groupParameters;
            this.opticsService = opticsService;

            // Zoom and focus make the same optics-setup-or-PTZ choice again through
            // OpticsSetupSupported, and both are built from ImageSettings.
            Zoom = OpticsSetupSupported
                ? provider.ProvideOpticsSetupZoomViewModel(ImageSettings)
                : provider.ProvidePtzZoomViewModel(ImageSettings);
            Focus = OpticsSetupSupported
                ? provider.ProvideOpticsSetupFocusViewModel(ImageSettings)
                : provider.ProvidePtzFocusViewModel(ImageSettings);
            // Always the PTZ variant, even when optics setup handles zoom and focus.
            PtzAutofocus = provider.ProvidePtzAutofocusViewModel(ImageSettings);
            // The autofocus command runs ExecuteAutoFocus each time and has no can-execute check.
            AutoFocusCommand = new RelayCommand(ExecuteAutoFocus);
        }
    }
}

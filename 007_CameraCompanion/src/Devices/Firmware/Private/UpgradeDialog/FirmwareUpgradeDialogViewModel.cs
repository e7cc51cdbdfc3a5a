/*
 * Dialog view model for the firmware upgrade dialog, with help tied to the firmware upgrade help
 * id. When the user presses OK, it first asks a yes/no confirmation through the view service, with
 * telemetry. Only a Yes answer leads to the upgrade, which is delegated to whichever upgrade
 * content view model is currently set.
 */
namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using global::Common.Help;
    using global::Common.Telemetering;
    using System.Threading.Tasks;
    using System.Windows;

    [SingleInstance]
    internal class FirmwareUpgradeDialogViewModel : HelpEnabledDialogViewModelBase, IFirmwareUpgradeDialogViewModel
    {
        private readonly IViewService viewService;

        public FirmwareUpgradeDialogViewModel(IHelpService helpService, IViewService viewService) : base(HelpId.FirmwareUpgrade, helpService) => this.viewService = viewService;

        /// <summary>
        /// The content is set from outside and may be a NoContactViewModel or NoUpgradesViewModel,
        /// whose upgrade call does nothing.
        /// </summary>
        public IUpgradeContentViewModel UpgradeContentViewModel { get => Get<IUpgradeContentViewModel>(); set => Set(value); }

        protected override async Task<bool> OnOkAsync()
        {
            if (viewService.ShowMessageBoxWithTelemetry(Properties.Resources.FirmwareUpgradeConfirmation_Text.FormatUI(),
                Properties.Resources.FirmwareUpgradeConfirmation_Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                TelemetryResources.FirmwareUpgrade) != MessageBoxResult.Yes)
            {
                // Any answer other than Yes returns false before logging or upgrading, so no
                // device is touched.
                return false;
            }
            Log.Info("ControlEvent - Upgrade clicked");
            // The upgrade is awaited before returning true, so the OK result is known only after
            // every device upgrade call has finished.
            await UpgradeContentViewModel.UpgradeDevicesAsync();
            return true;
        }
    }
}

/*
 * Shows modal wizard dialogs. Each public method packs its inputs into a parameters object whose
 * DialogContext tells the dialog which content it is for. The shared Show method then wraps that
 * object in a WizardDialogViewModel and opens a WizardDialog through the view service. The
 * read-more dialog first looks up the minimum required firmware versions for the product type.
 * Only the no-storage-selected dialog hands the dialog result back to its caller.
 */
using System.Collections.Immutable;
using Telvonex.Core.Logging;
using Telvonex.Firmware.FirmwareInfo;
using CameraCompanion.Cameras.AddCameras.Items;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Wizard.Dialog.Private.View;
using CameraCompanion.Wizard.Dialog.Private.ViewModel;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Wizard.Dialog.Private
{
    internal class DialogDisplayer : IDialogDisplayer
    {
        /// <summary>
        /// Passed as the hardware-blocked flag for every read-more dialog, so that dialog always
        /// receives false.
        /// </summary>
        private const bool IsBlockedHardWareId = false;

        private readonly IViewService viewService;
        private readonly ISupportedFirmwareService supportedFirmwareService;

        public DialogDisplayer(IViewService viewService, ISupportedFirmwareService supportedFirmwareService)
        {
            this.viewService = viewService;
            this.supportedFirmwareService = supportedFirmwareService;
        }

        public void ShowReadMoreDialog(HardwareId hardwareId, string firmwareVersion, string highestAvailableFirmwareVersion, string modelName, ProductType productType)
        {
            // Yields both minimum versions, with and without agent support, which become the two
            // minimum-version values in the parameters below.
            var minimumVersionInfo = supportedFirmwareService.GetAllMinimumRequiredFirmwareVersions(productType);

            var parameters = new ReadMoreDialogParameters(
                firmwareVersion,
                highestAvailableFirmwareVersion,
                IsBlockedHardWareId,
                modelName,
                minimumVersionInfo.WithComAgentSupport,
                minimumVersionInfo.WithoutComAgentSupport
            );

            Show(parameters);
        }

        public bool ShowNoStorageSelectedDialog()
        {
            // The caller receives the dialog result, with a null result already turned into false
            // by Show.
            return Show(new NoStorageSelectedParameters());
        }

        public void ShowStorageSelectionRequiredDialog()
        {
            Show(new StorageSelectionRequiredParameters());
        }

        public void ShowRestoreDeviceDialog(IImmutableList<IItemViewModel> restoreDevices)
        {
            Show(new RestoreDeviceDialogParameters(restoreDevices));
        }

        /// <summary>
        /// Shared by all four dialogs; the context is logged before the dialog opens, so a dialog
        /// that fails to show still leaves a trace.
        /// </summary>
        private bool Show(IDialogParameters parameters)
        {
            var viewModel = new WizardDialogViewModel(parameters);
            Log.Debug("Showing wizard dialog for context: {0}", parameters.DialogContext);
            bool? wizardResult = viewService.ShowDialog<WizardDialog>(viewModel);
            // A null dialog result is treated as false.
            return wizardResult.GetValueOrDefault();
        }
    }
}

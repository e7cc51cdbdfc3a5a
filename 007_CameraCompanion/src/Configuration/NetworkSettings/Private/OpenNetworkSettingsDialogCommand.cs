/*
 * Command that opens the network settings dialog for the selected device and applies the result.
 * Its enabled state is a cached flag that is recomputed whenever a device selection, configuration
 * status or device status notification arrives, after which the command manager is asked to
 * requery. Execution loads the device's current settings behind a progress dialog and builds the
 * view model through the injected factory. It then shows the modal dialog and, on a true result,
 * starts applying the settings without awaiting them.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Configuration.NetworkSettings.Private.Dialog;
using CameraCompanion.Configuration.NetworkSettings.Private.Service;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Status;
using CameraCompanion.Properties;
using Common;
using Common.Commands;
using Telvonex.UI.Mvvm;
using Common.NetUtilities.AddressAvailability;

namespace CameraCompanion.Configuration.NetworkSettings.Private
{
    [SingleInstance]
    internal class OpenNetworkSettingsDialogCommand : AsyncCommandBase, IOpenNetworkSettingsDialogCommand
    {
        public override string TrackName { get; } = "Open network setting dialog command";

        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IDeviceSelectionService deviceSelectionService;
        private readonly INetworkSettingsDialogService networkSettingsDialogService;
        private readonly ICommandManagerService commandManagerService;
        private readonly IDeviceStatusService deviceStatusService;
        private readonly IChipsetService chipsetService;
        private readonly Func<NetworkSettingsDialogViewModelParameters, INetworkSettingsDialogViewModel> provider;
        private readonly IConfigurationStatusService configurationStatusService;
        /// <summary>
        /// Read by CanExecute; it starts true and changes only when UpdateCanExecuteAsync runs
        /// after one of the subscribed notifications.
        /// </summary>
        private bool canExecute = true;

        public OpenNetworkSettingsDialogCommand(IViewService viewService,
            IProgressService progressService,
            IDeviceSelectionService deviceSelectionService,
            INetworkSettingsDialogService networkSettingsDialogService,
            IConfigurationStatusService configurationStatusService,
            ICommandManagerService commandManagerService,
            IDeviceSelectionNotifier deviceSelectionNotifier,
            IDeviceStatusService deviceStatusService,
            IChipsetService chipsetService,
            Func<NetworkSettingsDialogViewModelParameters, INetworkSettingsDialogViewModel> provider)
        {
            this.viewService = viewService;
            this.progressService = progressService;
            this.deviceSelectionService = deviceSelectionService;
            this.networkSettingsDialogService = networkSettingsDialogService;
            this.configurationStatusService = configurationStatusService;
            this.commandManagerService = commandManagerService;
            this.deviceStatusService = deviceStatusService;
            this.chipsetService = chipsetService;
            this.provider = provider;

            // The three subscriptions ignore the notification payload and recompute from the
            // current service state; each recomputation is fire-and-forget, with faults handed to
            // FailOnFaulted.
            deviceSelectionNotifier.DeviceSelectionChange.Subscribe(_ => UpdateCanExecuteAsync().FailOnFaulted());
            configurationStatusService.DeviceStatusChanged.Subscribe(_ => UpdateCanExecuteAsync().FailOnFaulted());
            deviceStatusService.StatusChanged.Subscribe(_ => UpdateCanExecuteAsync().FailOnFaulted());
        }

        public override bool CanExecute(object parameter = null)
        {
            return this.canExecute;
        }

        private async Task UpdateCanExecuteAsync()
        {
            var deviceSelected = this.deviceSelectionService.TryGet(out var serialNumber);

            if (deviceSelected)
            {
                // The chipset query is made only for a selected device; a false answer sets
                // deviceSelected to false, so a selected device that fails the chipset check
                // disables the command just as having no selection does.
                deviceSelected &= await this.chipsetService.IsChipsetArmV5TejlAsync(serialNumber);
            }

            // All three conditions must hold: a selected qualifying device, an Ok device status, and a
            // known configuration status; a missing status disables the command.
            if (deviceSelected && this.deviceStatusService.GetStatus(serialNumber) == DeviceStatus.Ok &&
                this.configurationStatusService.TryGetCurrentStatus(serialNumber, out var configurationStatusNotification))
            {
                // Even with every condition met, the reported IsConfigurable value decides, so a
                // device whose status is Ok but which is not configurable leaves the command
                // disabled.
                this.canExecute = configurationStatusNotification.IsConfigurable;
            }
            else
            {
                this.canExecute = false;
            }

            // Runs after every recompute, whether or not the flag changed, so that CanExecute is
            // queried again.
            this.commandManagerService.InvalidateRequerySuggested();
        }

        public override async Task ExecuteAsync(object parameter = null)
        {
            Log.Info("ControlEvent - Opening Network Settings Dialog");
            // The selection is read again here instead of relying on the cached flag; with nothing
            // selected, the method returns without logging anything further.
            if (this.deviceSelectionService.TryGet(out var serialNumber))
            {
                // The parameter fetch runs inside the progress dialog, which returns its result; a
                // null result means the settings could not be read.
                var dialogViewModelParameters = await this.progressService.ShowProgressDialogAsync(
                    this.networkSettingsDialogService.TryGetAssignIpDialogViewModelParametersAsync(serialNumber),
                    Resources.NetworkSettings_Title,
                    Resources.Progress_RetrieveDeviceConfiguration);

                if (dialogViewModelParameters == null)
                {
                    Log.Warn($"Failed to retrieve network setting parameters for {serialNumber}.");
                    return;
                }

                // The factory receives the parameters just fetched, so the view model is seeded
                // from the device's current values.
                var viewModel = this.provider.Invoke(dialogViewModelParameters);

                // Show dialog
                var settingsApplied = this.viewService.ShowDialog<NetworkSettingsDialog>(viewModel);
                // The dialog result is compared with true, so a false or null result applies
                // nothing.
                if (settingsApplied == true)
                {
                    // The apply is started but not awaited, so ExecuteAsync returns while the
                    // device may still be reconfiguring; it uses the same view model that the
                    // dialog edited.
                    this.networkSettingsDialogService.ApplyAsync(serialNumber, viewModel).FailOnFaulted();
                }
            }
        }
    }
}

/*
 * Restarts the currently selected device after the user confirms in a warning message box. Whether
 * the command is available comes from the device command service, which receives reachability
 * predicates for devices and cameras when the command is constructed.
 */
namespace CameraCompanion.Devices.Restart
{
    using System.Windows;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;

    using CameraCompanion.Cameras.Status;
    using CameraCompanion.Common.UI.Commands;
    using CameraCompanion.Configuration;
    using CameraCompanion.Properties;
    using CameraCompanion.Devices.Restart.Private;

    using global::Common.Commands;
    using global::Common.Telemetering;

    [SingleInstance]
    internal class RestartCommand : AsyncCommandBase, IRestartCommand
    {
        private readonly IDeviceSelectionService deviceSelectionService;
        private readonly IViewService viewService;
        private readonly IRestartService restartService;
        private readonly IDeviceCommandService deviceCommandService;

        public RestartCommand(
            IDeviceSelectionService deviceSelectionService,
            IViewService viewService,
            IRestartService restartService,
            IDeviceCommandService deviceCommandService)
        {
            this.deviceSelectionService = deviceSelectionService;
            this.viewService = viewService;
            this.restartService = restartService;
            this.deviceCommandService = deviceCommandService;

            // These predicates go to the service that CanExecute consults, so they are in place
            // before the command is ever queried.
            this.deviceCommandService
                .RegisterDevicePredicate(CommandPredicates.DeviceIsReachable)
                .RegisterCameraPredicate(CommandPredicates.CameraIsReachable);
        }

        public override string TrackName { get; } = "Restart command";

        public override bool CanExecute(object parameter = null)
        {
            return this.deviceCommandService.CanExecute();
        }

        public override async System.Threading.Tasks.Task ExecuteAsync(object parameter = null)
        {
            // The && short-circuits: without a selected device no confirmation is shown, and the
            // restart runs only when the user answers Yes.
            if (this.deviceSelectionService.TryGet(out var serialNumber) && this.ConfirmRestartDevice())
            {
                // This await completes once the restart service has dispatched the work, not when
                // the device is back.
                await this.restartService.RestartAsync(serialNumber);
            }
        }

        private bool ConfirmRestartDevice()
        {
            MessageBoxResult result = this.viewService.ShowMessageBoxWithTelemetry(
                Resources.DeviceInaccessible,
                Resources.DeviceRestart_Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning,
                TelemetryResources.DeviceInaccessible);

            // Any result other than Yes counts as a refusal.
            return result == MessageBoxResult.Yes;
        }
    }
}

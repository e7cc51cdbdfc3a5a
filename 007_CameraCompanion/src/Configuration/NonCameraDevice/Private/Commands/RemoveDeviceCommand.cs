/*
 * Command that removes the selected non-camera device. It first runs the in-use check inside a
 * progress dialog. Only when that yields false does it open the removal confirmation dialog, which
 * is built for that device by the injected factory.
 */
namespace CameraCompanion.Configuration.NonCameraDevice.Private.Commands
{
    using System;
    using System.Threading;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using CameraCompanion.Common.UI.Progress;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Properties;
    using global::Common;
    using global::Common.Commands;
    using Task = System.Threading.Tasks.Task;

    internal class RemoveDeviceCommand : AsyncCommandBase, IRemoveDeviceCommand
    {
        private readonly IDeviceSelectionService deviceSelectionService;

        private readonly IDeviceService deviceService;

        private readonly IViewService viewService;

        private readonly ICheckIfDeviceInUseService checkIfDeviceInUseService;

        private readonly IProgressService progressService;

        private readonly Func<CompanionDevice, IRemoveDeviceDialogViewModel> removeDeviceDialogViewModelProvider;

        public RemoveDeviceCommand(
            IDeviceSelectionService deviceSelectionService,
            IDeviceService deviceService,
            IViewService viewService,
            Func<CompanionDevice, IRemoveDeviceDialogViewModel> removeDeviceDialogViewModelProvider,
            ICheckIfDeviceInUseService checkIfDeviceInUseService,
            IProgressService progressService)
        {
            this.deviceSelectionService = deviceSelectionService;
            this.deviceService = deviceService;
            this.viewService = viewService;
            this.removeDeviceDialogViewModelProvider = removeDeviceDialogViewModelProvider;
            this.checkIfDeviceInUseService = checkIfDeviceInUseService;
            this.progressService = progressService;
        }

        public override string TrackName => "Remove Device Command";

        /// <summary>
        /// Enabled whenever any device is selected. Product-type filtering happens only at
        /// execution, so the command can be enabled and still do nothing.
        /// </summary>
        public override bool CanExecute(object parameter = null)
        {
            return this.deviceSelectionService.TryGet(out _);
        }

        public override async Task ExecuteAsync(object parameter = null)
        {
            Log.Info("ControlEvent - Remove device");
            // Ends quietly when nothing is selected, when the device service does not know the
            // serial number, or when the device is a Camera or DoorStation.
            if (!this.deviceSelectionService.TryGet(out var serialNumber)
                || !this.deviceService.TryGetDevice(serialNumber, out var companionDevice)
                || companionDevice.ProductType == ProductType.Camera
                || companionDevice.ProductType == ProductType.DoorStation)
            {
                return;
            }

            // The in-use check is called before it is handed to the progress service, so it starts
            // running while the argument is evaluated. CancellationToken.None means it cannot be
            // cancelled from here. A true result, meaning the device is in use or the device list
            // was unavailable, skips the dialog.
            if (!await this.progressService.ShowProgressDialogAsync(this.checkIfDeviceInUseService.PromptUserIfInUseByOtherDevicesAsync(companionDevice, CancellationToken.None),
                Resources.RemoveDevice_RemovingDeviceTitle, Resources.RemoveDevice_RemovingDevice))
            {
                // A fresh view model is created for each removal and bound to this device.
                var removeDeviceDialogViewModel = this.removeDeviceDialogViewModelProvider(companionDevice);
                this.viewService.ShowDialog<RemoveDeviceDialog>(removeDeviceDialogViewModel);
            }
        }
    }
}

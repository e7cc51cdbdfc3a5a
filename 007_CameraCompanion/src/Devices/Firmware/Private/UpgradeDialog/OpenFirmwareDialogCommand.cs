/*
 * Command that opens the firmware dialog through the dialog service. It can run only when the
 * device service reports at least one device.
 */
namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    using Telvonex.UI.Mvvm;
    using global::Common.Commands;
    using System.Linq;
    using System.Threading.Tasks;

    internal class OpenFirmwareDialogCommand : AsyncCommandBase, IOpenFirmwareDialogCommand
    {
        private readonly IFirmwareDialogService firmwareDialogService;
        private readonly IDeviceService deviceService;

        public override string TrackName { get; } = "Open firmware dialog command";

        public OpenFirmwareDialogCommand(IFirmwareDialogService firmwareDialogService, IDeviceService deviceService)
        {
            this.firmwareDialogService = firmwareDialogService;
            this.deviceService = deviceService;
        }

        public override Task ExecuteAsync(object? parameter = default) => firmwareDialogService.ShowDialogAsync();

        /// <summary>
        /// Re-queries the device list on every CanExecute call, so the result follows devices being
        /// added or removed.
        /// </summary>
        public override bool CanExecute(object? parameter = default) => deviceService.GetDevices().Any();
    }
}

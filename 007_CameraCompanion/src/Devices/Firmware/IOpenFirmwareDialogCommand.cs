using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Firmware
{
    internal interface IOpenFirmwareDialogCommand : IAsyncCommand
    {
    }
}

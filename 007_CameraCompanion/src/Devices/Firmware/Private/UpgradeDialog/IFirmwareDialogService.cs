/*
 * Exposes one asynchronous call that shows the firmware upgrade dialog.
 */
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal interface IFirmwareDialogService
    {
        Task ShowDialogAsync();
    }
}

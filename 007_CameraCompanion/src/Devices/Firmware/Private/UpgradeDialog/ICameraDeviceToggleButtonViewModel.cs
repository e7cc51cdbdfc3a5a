/*
 * Adds a camera count text to the shared device toggle button contract.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal interface ICameraDeviceToggleButtonViewModel : IDeviceToggleButtonViewModel
    {
        string CameraCountText { get; }
    }
}

/*
 * Extends the device toggle button contract with text about connected cameras.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal interface INvrDeviceToggleButtonViewModel : IDeviceToggleButtonViewModel
    {
        string ConnectedCamerasText { get; }
    }
}

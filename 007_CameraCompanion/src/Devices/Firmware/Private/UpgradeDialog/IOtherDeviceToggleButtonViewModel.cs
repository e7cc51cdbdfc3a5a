/*
 * Extends the device toggle button contract with the device's ProductType from the product info
 * namespace.
 */
using Telvonex.UI.Mvvm;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal interface IOtherDeviceToggleButtonViewModel : IDeviceToggleButtonViewModel
    {
        ProductType ProductType { get; }
    }
}

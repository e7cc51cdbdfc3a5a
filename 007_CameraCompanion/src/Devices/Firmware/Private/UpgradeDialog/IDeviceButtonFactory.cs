/*
 * Maps an immutable list of firmware upgrade devices to an immutable list of toggle button view
 * models.
 */
using System.Collections.Immutable;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal interface IDeviceButtonFactory
    {
        IImmutableList<IDeviceToggleButtonViewModel> CreateViewModels(IImmutableList<FirmwareUpgradeDevice> deviceInfoList);
    }
}

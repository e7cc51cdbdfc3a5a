/*
 * Looks up the firmware version of a device by serial number; the bool result tells whether a
 * version was found.
 */
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Devices.Firmware
{
    internal interface IFirmwareVersionService
    {
        bool TryGetFirmwareVersion(global::Common.SerialNumber serialNumber, out string firmwareVersion);
    }
}

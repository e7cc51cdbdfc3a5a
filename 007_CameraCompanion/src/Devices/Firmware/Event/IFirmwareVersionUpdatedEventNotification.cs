/*
 * Carries a device serial number together with a firmware version string for event subscribers.
 */
using Common;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Firmware.Event
{
    internal interface IFirmwareVersionUpdatedEventNotification
    {
        global::Common.SerialNumber SerialNumber { get; }

        string FirmwareVersion { get; }
    }
}

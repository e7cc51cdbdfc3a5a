/*
 * Immutable pair of a device serial number and the firmware version it now reports, published by
 * the version updated notifier.
 */
namespace CameraCompanion.Devices.Firmware.Event.Private
{
    using Telvonex.Core.Contracts;

    internal sealed class FirmwareVersionUpdatedEventNotification : IFirmwareVersionUpdatedEventNotification
    {
        public FirmwareVersionUpdatedEventNotification(global::Common.SerialNumber serialNumber, string firmwareVersion)
        {
            // Both values must be non-blank, so callers check for a missing version before
            // constructing one.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(firmwareVersion);
            SerialNumber = serialNumber;
            FirmwareVersion = firmwareVersion;
        }

        public global::Common.SerialNumber SerialNumber { get; }

        public string FirmwareVersion { get; }
    }
}

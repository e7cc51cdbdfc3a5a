/*
 * Immutable message reporting a device status change, pairing the device's serial number with its
 * new status and the status it had before.
 */
#nullable enable
namespace CameraCompanion.Devices.Status;

using Devices.Status;
using global::Common;

public class DeviceStatusChangedNotification
{
    public DeviceStatusChangedNotification(SerialNumber serialNumber, DeviceStatus status, DeviceStatus oldStatus)
    {
        SerialNumber = serialNumber;
        Status = status;
        OldStatus = oldStatus;
    }

    public SerialNumber SerialNumber { get; }
    public DeviceStatus Status { get; }
    public DeviceStatus OldStatus { get; }
}

/*
 * Gives a device's current status by serial number and an observable of status changes.
 */
using System;
using Common;

namespace CameraCompanion.Devices.Status
{
    public interface IDeviceStatusService
    {
        IObservable<DeviceStatusChangedNotification> StatusChanged { get; }

        DeviceStatus GetStatus(SerialNumber serialNumber);
    }
}

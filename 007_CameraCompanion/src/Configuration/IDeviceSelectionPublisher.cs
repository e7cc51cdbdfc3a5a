/*
 * Write side of device selection: it announces a serial number and exposes the resulting
 * notifications, with no TryGet.
 */
using System;
using Common;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Implemented by DeviceSelectionMediator.
    /// </summary>
    internal interface IDeviceSelectionPublisher
    {
        IObservable<DeviceSelectionChangedNotification> DeviceSelectionChange { get; }

        void NotifySelectionChange(SerialNumber serialNumber);
    }
}

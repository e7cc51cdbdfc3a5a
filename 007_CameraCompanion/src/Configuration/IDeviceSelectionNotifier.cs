/*
 * Covers both sides of device selection: an observable of changes, NotifySelectionChange to
 * announce a serial number, and TryGet for the current one.
 */
using System;
using Common;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Implemented by DeviceSelectionMediator.
    /// </summary>
    internal interface IDeviceSelectionNotifier
    {
        IObservable<DeviceSelectionChangedNotification> DeviceSelectionChange { get; }

        void NotifySelectionChange(SerialNumber serialNumber);

        bool TryGet(out SerialNumber serialNumber);
    }
}

/*
 * Read side of device selection: observe changes or TryGet the current serial number, with no way
 * to announce one.
 */
using System;
using Common;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Implemented by DeviceSelectionMediator.
    /// </summary>
    internal interface IDeviceSelectionService
    {
        IObservable<DeviceSelectionChangedNotification> DeviceSelectionChange { get; }

        bool TryGet(out SerialNumber serialNumber);
    }
}

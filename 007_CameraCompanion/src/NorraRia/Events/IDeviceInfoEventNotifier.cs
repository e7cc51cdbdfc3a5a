/*
 * Gives subscribers device info notifications as an observable stream.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IDeviceInfoEventNotifier
    {
        IObservable<DeviceInfoNotification> DeviceInfoUpdated { get; }
    }
}

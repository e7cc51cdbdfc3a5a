/*
 * Observable stream of device-removed notifications; subscribers learn of each removal through it.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IDeviceRemovedEventNotifier
    {
        IObservable<DeviceRemovedEventNotification> DeviceRemovedEvent { get; }
    }
}

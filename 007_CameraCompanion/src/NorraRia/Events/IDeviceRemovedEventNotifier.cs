using System;
using System.Reactive.Subjects;
using NorraRia.Event;
using NorraRia.Event.Device;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Devices;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IDeviceRemovedEventNotifier
    {
        IObservable<DeviceRemovedEventNotification> DeviceRemovedEvent { get; }
    }
}

using System;
using System.Reactive.Subjects;
using NorraRia.Event.Device;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Devices;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IDeviceInfoEventNotifier
    {
        IObservable<DeviceInfoNotification> DeviceInfoUpdated { get; }
    }
}

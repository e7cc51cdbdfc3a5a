/*
 * Emits a DeviceRemovedEventNotification when a device event reports deletion. Process ignores
 * events that are not DeviceEventDto, and acts only on the exact, case-sensitive event type
 * "deleted". The device id is read from the previous data snapshot of the event.
 */
using System;
using System.Reactive.Subjects;
using NorraRia.Event;
using NorraRia.Event.Device;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Devices;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    [SingleInstance]
    internal sealed class DeviceRemovedEventNotifier : IDeviceRemovedEventNotifier, IConnectEventProcessor, IDisposable
    {
        private Subject<DeviceRemovedEventNotification> subject;

        public DeviceRemovedEventNotifier()
        {
            subject = new Subject<DeviceRemovedEventNotification>();
        }

        public IObservable<DeviceRemovedEventNotification> DeviceRemovedEvent => subject;

        public void Process(EventDto eventDto)
        {
            if (!(eventDto is DeviceEventDto deviceEvent))
            {
                return;
            }

            // An event of type "deleted" that carries no previous data is dropped silently.
            if (deviceEvent.EventType == "deleted" &&
                deviceEvent.Data.TryGetPrevious(out DeviceDataRootDto previous))
            {
                var deviceId = previous.Device.Id;
                // Null, empty or whitespace ids are logged at info level and produce no
                // notification.
                if (string.IsNullOrWhiteSpace(deviceId))
                {
                    Log.Info("Could not get device id from device deleted event from Connect.");
                    return;
                }

                subject.OnNext(new DeviceRemovedEventNotification(new DeviceId(deviceId)));
            }
        }

        public void Dispose()
        {
            subject?.Dispose();
            // Clearing the field after disposing, together with the null-conditional call above,
            // lets a second Dispose pass without error.
            subject = null;
        }
    }
}

/*
 * Turns device-info events from the event feed into DeviceInfoNotification values on
 * DeviceInfoUpdated, adding the serial number of the matching known device. Process receives every
 * event and ignores all but DeviceInfoEventDto.
 */
using System;
using System.Reactive.Subjects;
using NorraRia.Event.Device;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Devices;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    [SingleInstance]
    internal class DeviceInfoEventNotifier : IDeviceInfoEventNotifier, IConnectEventProcessor, IDisposable
    {
        private readonly IDeviceService deviceService;
        private readonly Subject<DeviceInfoNotification> subject;

        public DeviceInfoEventNotifier(IDeviceService deviceService)
        {
            this.deviceService = deviceService;
            subject = new Subject<DeviceInfoNotification>();
        }

        public IObservable<DeviceInfoNotification> DeviceInfoUpdated => subject;

        public void Dispose()
        {
            subject?.Dispose();
        }

        public void Process(global::NorraRia.Event.EventDto eventDto)
        {
            if (eventDto is DeviceInfoEventDto deviceInfo)
            {
                ProcessDeviceInfoEvent(deviceInfo);
            }
        }

        private void ProcessDeviceInfoEvent(DeviceInfoEventDto deviceInfoEvent)
        {
            // The serial number can come only from a device the device service already knows, so
            // an event for an unknown id is traced and dropped without a notification.
            if (!deviceService.TryGetDeviceById(deviceInfoEvent.Data.DeviceId, out var device))
            {
                Log.Trace($"EventTrace - Device id not found {deviceInfoEvent.Data.DeviceId}!");
                return;
            }

            // Combines the local serial number with the device id, firmware version and address
            // carried in the event data.
            var deviceInfoNotification = new DeviceInfoNotification(device.SerialNumber,
                new DeviceId(deviceInfoEvent.Data.DeviceId),
                deviceInfoEvent.Data.FirmwareVersion,
                deviceInfoEvent.Data.Address);

            Log.Debug($"EventTrace - DeviceInfoUpdated: {deviceInfoNotification}.");

            subject.OnNext(deviceInfoNotification);
        }
    }
}

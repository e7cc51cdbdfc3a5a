/*
 * Converts device info events into firmware version notifications. Process keeps only device info
 * events and resolves the event's device id to a known device through the device service, so that
 * the notification can carry the device's serial number. It then publishes through a subject that
 * FirmwareVersionUpdatedEvent exposes. The version service subscribes to this stream to keep its
 * cached versions current.
 */
namespace CameraCompanion.Devices.Firmware.Event.Private
{
    using System;
    using System.Reactive.Subjects;
    using CameraCompanion.NorraRia.Events.Private;
    using global::NorraRia.Event;
    using global::NorraRia.Event.Device;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    [SingleInstance]
    internal sealed class FirmwareVersionUpdatedEventNotifier : IFirmwareVersionUpdatedEventNotifier,
        IConnectEventProcessor
    {
        private readonly IDeviceService deviceService;
        private readonly Subject<FirmwareVersionUpdatedEventNotification> subject;

        public FirmwareVersionUpdatedEventNotifier(IDeviceService deviceService)
        {
            this.deviceService = deviceService;
            this.subject = new Subject<FirmwareVersionUpdatedEventNotification>();
        }

        public IObservable<IFirmwareVersionUpdatedEventNotification> FirmwareVersionUpdatedEvent => this.subject;

        public void Process(EventDto eventDto)
        {
            var firmwareVersionUpdated = eventDto as DeviceInfoEventDto;
            if (firmwareVersionUpdated == null)
            {
                return;
            }

            CompanionDevice device;
            // Events for device ids that the device service does not know are dropped without a
            // log entry.
            if (this.deviceService.TryGetDeviceById(firmwareVersionUpdated.Data.DeviceId, out device))
            {
                Log.Debug($"Start processing device info updated event for device {device.SerialNumber}");
                // A device info event can lack a firmware version, and returning here keeps the
                // notification constructor's non-blank check from throwing.
                if (firmwareVersionUpdated.Data.FirmwareVersion == null)
                {
                    Log.Info(
                        $"Received DeviceInfo event for {device.SerialNumber} but could not get firmware version from event.");
                    return;
                }

                this.subject.OnNext(new FirmwareVersionUpdatedEventNotification(
                    device.SerialNumber,
                    firmwareVersionUpdated.Data.FirmwareVersion));
            }
        }

        public void Dispose()
        {
            this.subject.Dispose();
        }
    }
}

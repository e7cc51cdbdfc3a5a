/*
 * Turns a device rename event from the event stream into a DeviceNameNotification on the mediator.
 * DeviceNameService subscribes to that notification to update its cached names. Only devices that
 * belong to the current session are passed on.
 */
using CameraCompanion.NorraRia.Events.Private;
using NorraRia.Event;
using NorraRia.Event.Device;
using Common.Mediating;
using static Telvonex.Core.Logging.Log;
using CameraCompanion.Devices;

namespace CameraCompanion.Devices.Name.Private.ConnectRenameEvent
{
    internal class DeviceRenamedEventProcessor : IConnectEventProcessor
    {
        private readonly IMediator mediator;
        private readonly IDeviceService deviceService;

        public DeviceRenamedEventProcessor(IMediator mediator, IDeviceService deviceService)
        {
            this.mediator = mediator;
            this.deviceService = deviceService;
        }

        public void Process(EventDto eventDto)
        {
            // Anything other than a DeviceEventDto with EventType "renamed" and Action "updated"
            // is ignored without logging.
            if (eventDto is DeviceEventDto deviceEventDto && deviceEventDto.EventType == "renamed" && deviceEventDto.Action == "updated")
            {
                // The event is dropped if it carries no current data or if its device id is not in
                // the session.
                if (deviceEventDto.Data.TryGetCurrent(out var deviceDataRootDto) && deviceService.IsDeviceIdInSession(deviceDataRootDto.Device.Id))
                {
                    Info($"Rename event received for {deviceDataRootDto.Device.SerialNumber}.");
                    mediator.NotifyNewData(new DeviceNameNotification((global::Common.SerialNumber)deviceDataRootDto.Device.SerialNumber, deviceDataRootDto.Device.Name));
                }
            }
        }
    }
}

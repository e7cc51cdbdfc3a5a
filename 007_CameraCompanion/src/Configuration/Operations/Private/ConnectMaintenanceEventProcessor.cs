/*
 * Turns device events that report that maintenance started or stopped into maintenance status
 * notifications on the mediator. An event passes only if it is a device event, its type is one of
 * the two maintenance names, its data has a current value, and the device id belongs to the
 * current session. The device's maintenance field is then parsed into a status and published with
 * the serial number.
 */
namespace CameraCompanion.Configuration.Operations.Private
{
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using NorraRia.Devices;
    using NorraRia.Events.Private;
    using global::NorraRia.Event;
    using global::NorraRia.Event.Device;
    using global::Common.Mediating;
    using Devices;

    [SingleInstance]
    internal class ConnectMaintenanceEventProcessor : IConnectEventProcessor
    {
        private readonly IMediator mediator;
        private readonly IDeviceService deviceService;

        public ConnectMaintenanceEventProcessor(IMediator mediator, IDeviceService deviceService)
        {
            this.mediator = mediator;
            this.deviceService = deviceService;
        }

        public void Process(EventDto eventDto)
        {
            if (eventDto is DeviceEventDto deviceEventDto
                && IsMaintenanceEvent(eventDto)
                && deviceEventDto.Data.TryGetCurrent(out var dataRoot)
                && deviceService.IsDeviceIdInSession(dataRoot.Device.Id))
            {
                Log.Info($"Maintenance status received for {dataRoot.Device.SerialNumber}.");
                mediator.NotifyNewData(new MaintenanceStatusNotification(dataRoot.Device.SerialNumber, MaintenanceStatusParser.Parse(dataRoot.Device.Maintenance)));
            }
        }

        /// <summary>
        /// Compares the event type with exact, case-sensitive string equality.
        /// </summary>
        private static bool IsMaintenanceEvent(EventDto eventDto) => eventDto.EventType == "maintenanceStarted" || eventDto.EventType == "maintenanceStopped";
    }
}

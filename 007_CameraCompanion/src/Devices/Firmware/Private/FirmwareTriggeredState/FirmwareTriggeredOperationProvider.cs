/*
 * Builds a device operation that, when run, waits up to two minutes for a maintenance status
 * notification carrying the given serial number, read from the mediator's notification stream.
 * Nothing happens when Create is called; the wait starts only when the returned operation
 * executes. The operation's two delegate arguments are ignored, and the serial number is captured
 * in the closure. If the wait is cancelled, the code treats that as the notification not arriving
 * in time, logs a warning and lets the operation finish normally.
 */
namespace CameraCompanion.Devices.Firmware.Private.FirmwareTriggeredState
{
    using System;
    using Telvonex.Core.Logging;
    using CameraCompanion.Configuration.Operations;
    using CameraCompanion.Configuration.Operations.Private;
    using global::Common;
    using global::Common.Events;
    using global::Common.Mediating;

    internal class FirmwareTriggeredOperationProvider : IFirmwareTriggeredOperationProvider
    {
        /// <summary>
        /// Passed to the event waiter as its time limit and also printed in the warning through
        /// TotalMinutes, so two minutes appears as "2".
        /// </summary>
        private static readonly TimeSpan MaximumWaitTimeForMaintenanceEvent = TimeSpan.FromMinutes(2);

        private readonly IMediator mediator;
        private readonly IEventWaiterFactory eventWaiterFactory;

        public FirmwareTriggeredOperationProvider(IMediator mediator, IEventWaiterFactory eventWaiterFactory)
        {
            this.mediator = mediator;
            this.eventWaiterFactory = eventWaiterFactory;
        }

        public IDeviceOperation Create(SerialNumber serialNumber)
        {
            return new DeviceOperation(
                async (d, _) =>
                {
                    try
                    {
                        Log.Info($"Waiting for maintenance event for {serialNumber}.");

                        // A new waiter is made for each run and only accepts notifications whose
                        // SerialNumber equals the captured one, so notifications for other devices
                        // don't end the wait; the using block disposes it whether the wait returns
                        // or throws.
                        using (var eventAwaiter = this.eventWaiterFactory.CreateEventWaiter(
                                   this.mediator.DataObservable<MaintenanceStatusNotification>(),
                                   n => n.SerialNumber == serialNumber,
                                   MaximumWaitTimeForMaintenanceEvent))
                        {
                            await eventAwaiter.WaitForEventAsync();
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Only OperationCanceledException is caught here; any other exception from
                        // creating or awaiting the waiter propagates out of the delegate.
                        Log.Warn($"Maintenance mode event for {serialNumber} not received within {MaximumWaitTimeForMaintenanceEvent.TotalMinutes} minutes.");
                    }
                },
                "");
        }
    }
}

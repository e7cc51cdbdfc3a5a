/*
 * Tracks which devices, by serial number, have had a firmware upgrade triggered successfully, and
 * signals whenever that set changes. Start subscribes to three streams. A successful
 * upgrade-triggered notification adds the device and queues a configuration operation for it. A
 * maintenance status of None, or removal of the device from the session, takes the device out
 * again. The change notification carries no data, so subscribers to DevicesChanged call
 * GetTriggeredDevices to get the current set.
 */
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.Firmware.Private.UpgradeDialog;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Telvonex.Core.DependencyInjection;
using Common;
using Common.Mediating;
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using CameraCompanion.Configuration.Operations.Private;

namespace CameraCompanion.Devices.Firmware.Private.FirmwareTriggeredState
{
    [SingleInstance]
    internal class FirmwareTriggeredStateService : IFirmwareTriggeredStateService, IAutoStartedPlugin
    {
        /// <summary>
        /// Used as a concurrent set: key and value are the same serial number, so a device appears
        /// at most once.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, SerialNumber> devicesSuccessfullyTriggered = new();
        /// <summary>
        /// Backs DevicesChanged, and each OnNext only says that the set changed.
        /// </summary>
        private readonly Subject<TriggeredDevicesChangedNotification> subject = new();
        private readonly IMediator mediator;
        private readonly IConfigurationService configurationService;
        private readonly ISessionDeviceNotifier sessionDeviceNotifier;
        private readonly IFirmwareTriggeredOperationProvider firmwareTriggeredOperationProvider;
        private IDisposable? firmwareUpgradeTriggeredSubscription;
        private IDisposable? maintenanceChangedSubscription;
        private IDisposable? sessionDeviceSubscription;

        public FirmwareTriggeredStateService(
            IMediator mediator,
            IConfigurationService configurationService,
            ISessionDeviceNotifier sessionDeviceNotifier,
            IFirmwareTriggeredOperationProvider firmwareTriggeredOperationProvider)
        {
            this.mediator = mediator;
            this.configurationService = configurationService;
            this.sessionDeviceNotifier = sessionDeviceNotifier;
            this.firmwareTriggeredOperationProvider = firmwareTriggeredOperationProvider;
        }

        public IObservable<TriggeredDevicesChangedNotification> DevicesChanged => subject;

        public void Start()
        {
            // Failed trigger attempts are filtered out here, so only successful triggers reach the
            // set.
            firmwareUpgradeTriggeredSubscription = mediator.DataObservable<UpgradeTriggeredNotification>()
                .Where(n => n.Success)
                .Subscribe(HandleSuccessfulFirmwareUpgradeTriggered);

            // Only a status of None clears a device, and every other maintenance status is
            // ignored.
            maintenanceChangedSubscription = mediator.DataObservable<MaintenanceStatusNotification>()
                .Where(n => n.Status == NorraRia.Devices.MaintenanceOperationStatus.None)
                .Subscribe(n =>
                {
                    ClearDeviceState(n.SerialNumber);
                });

            sessionDeviceSubscription = sessionDeviceNotifier.SessionDeviceChanged.OfType<SessionDeviceRemovedNotification>()
                .Subscribe(n =>
                {
                    ClearDeviceState(n.SerialNumber);
                });
        }

        public IImmutableList<SerialNumber> GetTriggeredDevices()
        {
            // Returns a snapshot array, so later changes to the set do not alter what a caller
            // already holds, and its order is not defined.
            return devicesSuccessfullyTriggered.Values.ToImmutableArray();
        }

        public void Dispose()
        {
            // The subscriptions are disposed first, so the sources stop feeding the subject before
            // it is disposed.
            firmwareUpgradeTriggeredSubscription?.Dispose();
            maintenanceChangedSubscription?.Dispose();
            sessionDeviceSubscription?.Dispose();

            subject.Dispose();
        }

        private void ClearDeviceState(SerialNumber serialNumber)
        {
            // Notifies only when the device was actually tracked, so clearing an unknown serial
            // number stays silent.
            if (devicesSuccessfullyTriggered.TryRemove(serialNumber, out _))
            {
                subject.OnNext(new TriggeredDevicesChangedNotification());
            }
        }

        private void HandleSuccessfulFirmwareUpgradeTriggered(UpgradeTriggeredNotification notification)
        {
            // TryAdd leaves an already tracked device unchanged, but the notification below is
            // still sent in that case.
            devicesSuccessfullyTriggered.TryAdd(notification.SerialNumber, notification.SerialNumber);
            subject.OnNext(new TriggeredDevicesChangedNotification());

            // The returned task is not awaited here and is handed to FailOnFaulted instead.
            configurationService.ConfigureDeviceAsync(
                notification.SerialNumber,
                Actions.DoNothing,
                new[] { firmwareTriggeredOperationProvider.Create(notification.SerialNumber) }).FailOnFaulted();
        }
    }
}

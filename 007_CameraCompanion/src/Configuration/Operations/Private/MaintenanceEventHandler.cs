/*
 * Mirrors each device's maintenance as a long-running device operation. Statuses come from
 * mediator notifications and from session device changes. A start status creates a completion
 * source and runs, through the maintenance operation service, an operation whose task is that
 * source's task. A None status completes the source and so ends the operation. Start must be
 * called to subscribe, and Dispose unsubscribes and completes every pending source.
 */
namespace CameraCompanion.Configuration.Operations.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Reactive.Disposables;
    using System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using NorraRia.Devices;
    using ApplicationStartup.Services;
    using global::Common;
    using global::Common.Mediating;
    using Properties;
    using Session;
    using Session.Notifications;

    [SingleInstance]
    internal class MaintenanceEventHandler : IAutoStartedPlugin, IDisposable
    {
        /// <summary>
        /// Holds one pending source per serial number, and an entry means an operation is running
        /// for that device. TryAdd and TryRemove keep a start or an end from being handled twice.
        /// </summary>
        private readonly ConcurrentDictionary<string, TaskCompletionSource<bool>> maintenanceStatusTasks = new ConcurrentDictionary<string, TaskCompletionSource<bool>>();
        /// <summary>
        /// Holds the status reported while a device is being added to the session, until the device
        /// is removed.
        /// </summary>
        private readonly ConcurrentDictionary<string, MaintenanceOperationStatus> initialMaintenanceStatusList = new ConcurrentDictionary<string, MaintenanceOperationStatus>();
        private readonly ISessionDeviceNotifier sessionDeviceNotifier;
        private readonly IMediator mediator;
        private readonly IMaintenanceOperationService maintenanceOperationService;
        private IDisposable sessionSubscription;
        private IDisposable mediatorSubscription;

        public MaintenanceEventHandler(
            ISessionDeviceNotifier sessionDeviceNotifier,
            IMediator mediator,
            IMaintenanceOperationService maintenanceOperationService)
        {
            this.sessionDeviceNotifier = sessionDeviceNotifier;
            this.mediator = mediator;
            this.maintenanceOperationService = maintenanceOperationService;
        }

        public void Start()
        {
            mediatorSubscription = mediator.DataObservable<MaintenanceStatusNotification>().Subscribe(HandleMaintenanceChanged);
            sessionSubscription = sessionDeviceNotifier.SessionDeviceChanged.Subscribe(HandleSessionDeviceChanged);
        }

        public void Dispose()
        {
            sessionSubscription?.Dispose();
            mediatorSubscription?.Dispose();

            // Completing each source with true lets an operation that is still waiting finish
            // after the subscriptions end.
            foreach (var task in maintenanceStatusTasks.Values)
            {
                task.TrySetResult(true);
            }
        }

        private void HandleSessionDeviceChanged(SessionDeviceNotification notification)
        {
            switch (notification)
            {
                case SessionDeviceAddingNotification deviceAdding:
                    // TryAdd keeps the first status if the same device is reported as adding
                    // twice.
                    initialMaintenanceStatusList.TryAdd(notification.SerialNumber, deviceAdding.StartSessionDevice.MaintenanceOperationStatus);
                    break;

                case SessionDeviceAddedNotification _:

                    // Only a device seen in the adding step has its stored status applied, so a
                    // stored FirmwareInstall starts an operation once the device is added.
                    if (initialMaintenanceStatusList.TryGetValue(notification.SerialNumber, out var status))
                    {
                        Handle(notification.SerialNumber, status);
                    }

                    break;

                case SessionDeviceRemovingNotification deviceRemoved:
                    // Removal counts as the end of maintenance, so a pending operation completes
                    // before the stored status is dropped.
                    Handle(notification.SerialNumber, MaintenanceOperationStatus.None);

                    initialMaintenanceStatusList.TryRemove(deviceRemoved.SerialNumber, out _);
                    break;
            }
        }

        private void HandleMaintenanceChanged(MaintenanceStatusNotification notification)
        {
            Handle(notification.SerialNumber, notification.Status);
        }

        private void Handle(SerialNumber serialNumber, MaintenanceOperationStatus status)
        {
            switch (status)
            {
                case MaintenanceOperationStatus.None:

                    if (maintenanceStatusTasks.TryRemove(serialNumber, out var tcs))
                    {
                        Log.Info($"Maintenance operation finished for {serialNumber}.");

                        tcs.TrySetResult(true);
                    }

                    break;

                case MaintenanceOperationStatus.Unknown:
                case MaintenanceOperationStatus.FirmwareInstall:
                case MaintenanceOperationStatus.BlockedFirmwareInstall:
                    // A second start status for a device fails TryAdd, so the new source is
                    // discarded. For example, FirmwareInstall followed by BlockedFirmwareInstall
                    // keeps the first operation and its description.
                    var source = new TaskCompletionSource<bool>();
                    if (maintenanceStatusTasks.TryAdd(serialNumber, source))
                    {
                        Log.Info($"Maintenance operation started for {serialNumber}:{status}.");

                        var description = ToUserFriendlyDescription(status);
                        // The operation's task is the source's task, so the device stays busy
                        // until a None status or Dispose completes it. The returned task is not
                        // awaited here.
                        maintenanceOperationService.RunAsync(serialNumber, new DeviceOperation((_, ct) => source.Task, description)).FailOnFaulted();
                    }

                    break;

                default:

                    Log.Warn($"Invalid status '{status}' for {serialNumber}.");

                    break;
            }
        }

        /// <summary>
        /// Unknown, and any other status not listed, maps to an empty description.
        /// </summary>
        private static string ToUserFriendlyDescription(MaintenanceOperationStatus status)
        {
            switch (status)
            {
                case MaintenanceOperationStatus.FirmwareInstall:
                    return Resources.FirmwareUpgrade_Installing;

                case MaintenanceOperationStatus.BlockedFirmwareInstall:
                    return Resources.ConfigurationProgress_WaitForDevices;

                default:
                    return string.Empty;
            }
        }
    }
}

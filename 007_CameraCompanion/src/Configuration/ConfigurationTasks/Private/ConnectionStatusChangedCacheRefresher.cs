/*
 * Refreshes a device's caches through the configuration service whenever that device becomes
 * usable. Start subscribes to two sources: status changes that move a device to Ok from any status
 * except InMaintenance, and device-info updates for devices whose current status is Ok. Both
 * sources call ConfigureDeviceAsync with a no-op first action and a DeviceOperation that runs
 * RefreshCachesAsync(serialNumber, false). Neither source awaits the resulting task; each hands it
 * to FailOnFaulted. Dispose releases both subscriptions and does nothing if Start was never
 * called.
 */
namespace CameraCompanion.Configuration.ConfigurationTasks.Private
{
    using System;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using global::Common;
    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.NorraRia.Events;
    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Configuration.Operations;
    using CameraCompanion.Devices.Status;

    [SingleInstance]
    internal class ConnectionStatusChangedCacheRefresher : IAutoStartedPlugin, IDisposable
    {
        private readonly IDeviceStatusService deviceStatusService;
        private readonly ICacheRefreshService cacheRefreshService;
        private readonly IConfigurationService configurationService;
        private readonly IDeviceInfoEventNotifier deviceInfoEventNotifier;

        /// <summary>
        /// Both subscriptions stay null until Start runs, which is why Dispose uses
        /// null-conditional calls.
        /// </summary>
        private IDisposable statusChangedSubscription;
        private IDisposable deviceInfoUpdatedSubscription;

        public ConnectionStatusChangedCacheRefresher(
            IDeviceStatusService deviceStatusService,
            ICacheRefreshService cacheRefreshService,
            IConfigurationService configurationService,
            IDeviceInfoEventNotifier deviceInfoEventNotifier)
        {
            this.deviceStatusService = deviceStatusService;
            this.cacheRefreshService = cacheRefreshService;
            this.configurationService = configurationService;
            this.deviceInfoEventNotifier = deviceInfoEventNotifier;
        }

        public void Start()
        {
            // A change from InMaintenance to Ok is filtered out, while a change from any other
            // status to Ok triggers a refresh.
            statusChangedSubscription = deviceStatusService.StatusChanged
                .Where(deviceStatus => deviceStatus.OldStatus != DeviceStatus.InMaintenance && deviceStatus.Status == DeviceStatus.Ok)
                .Subscribe(deviceStatus => HandleConnectionUpdatedAsync(deviceStatus).FailOnFaulted());

            // The filter reads the device's status at the moment the update arrives, not from the
            // notification, so updates for devices that are not Ok are dropped.
            deviceInfoUpdatedSubscription = deviceInfoEventNotifier.DeviceInfoUpdated
                .Where(n => deviceStatusService.GetStatus(n.SerialNumber) == DeviceStatus.Ok)
                .Subscribe(n => HandleDeviceReady(n.SerialNumber));
        }

        public void Dispose()
        {
            statusChangedSubscription?.Dispose();
            deviceInfoUpdatedSubscription?.Dispose();
        }

        /// <summary>
        /// Returns the task so the subscriber can attach FailOnFaulted; the DeviceOperation's
        /// cancellation token is not forwarded to RefreshCachesAsync.
        /// </summary>
        private System.Threading.Tasks.Task HandleConnectionUpdatedAsync(DeviceStatusChangedNotification deviceStatusChangedNotification)
        {
            var serialNumber = deviceStatusChangedNotification.SerialNumber;
            Log.Info($"Refreshing configuration for device {serialNumber}");

            return configurationService.ConfigureDeviceAsync(
                serialNumber,
                Actions.DoNothing,
                new DeviceOperation((_, ct) => cacheRefreshService.RefreshCachesAsync(serialNumber, false), string.Empty));
        }

        /// <summary>
        /// Performs the same operation as HandleConnectionUpdatedAsync, but attaches FailOnFaulted
        /// itself, so callers get no task back.
        /// </summary>
        private void HandleDeviceReady(SerialNumber serialNumber)
        {
            Log.Info($"Refreshing configuration for device {serialNumber}");
            configurationService.ConfigureDeviceAsync(
                                    serialNumber,
                                    Actions.DoNothing,
                                    new DeviceOperation((_, ct) => cacheRefreshService.RefreshCachesAsync(serialNumber, false), string.Empty)).FailOnFaulted();
        }
    }
}

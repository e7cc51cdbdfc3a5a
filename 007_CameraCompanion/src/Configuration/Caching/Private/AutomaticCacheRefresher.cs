/*
 * Keeps the camera and device caches in step with session device notifications once Start
 * subscribes to them. When a device is being added, its cache entries are initialized, so reads
 * wait for a value. When it has been added or updated, a refresh that includes manual caches runs
 * in the background as a device operation of the configuration service. When it is being removed,
 * its entries are removed without waiting. Dispose ends the subscription.
 */
using System;
using System.Collections.Immutable;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Configuration.Caching.Private
{
    [SingleInstance]
    internal class AutomaticCacheRefresher : IAutoStartedPlugin, IDisposable
    {
        private readonly ICameraCacheService cameraCacheService;
        private readonly IDeviceCacheService deviceCacheService;
        private readonly IConfigurationService configurationService;
        private readonly ISessionDeviceNotifier sessionDeviceNotifier;
        private readonly ICacheRefreshService cacheRefreshService;

        private IDisposable deviceCollectionChangeSubscription;

        public AutomaticCacheRefresher(
            ICameraCacheService cameraCacheService,
            IDeviceCacheService deviceCacheService,
            IConfigurationService configurationService,
            ISessionDeviceNotifier sessionDeviceNotifier,
            ICacheRefreshService cacheRefreshService)
        {
            this.cameraCacheService = cameraCacheService;
            this.deviceCacheService = deviceCacheService;
            this.configurationService = configurationService;
            this.sessionDeviceNotifier = sessionDeviceNotifier;
            this.cacheRefreshService = cacheRefreshService;
        }

        public void Dispose()
        {
            deviceCollectionChangeSubscription?.Dispose();
        }

        public void Start()
        {
            // Start has to be called before any notifications are handled; the subscription is
            // kept so Dispose can end it.
            deviceCollectionChangeSubscription = sessionDeviceNotifier.SessionDeviceChanged.Subscribe(DeviceCollectionChangeHandler);
        }

        private void DeviceCollectionChangeHandler(SessionDeviceNotification notification)
        {
            var serialNumber = notification.SerialNumber;
            // Cameras are built for every notification, and only the adding and removing branches
            // use them.
            var cameras = notification.SessionDevice.CreateCameras();

            if (notification is SessionDeviceAddingNotification)
            {
                cameraCacheService.Initialize(cameras);
                deviceCacheService.Initialize(serialNumber);
            }
            else if (notification is SessionDeviceAddedNotification || notification is SessionDeviceUpdatedNotification)
            {
                // Running the refresh on the thread pool lets the notification handler return
                // without waiting for device communication.
                Task.Run(() =>
                    RefreshCacheAsync(serialNumber)
                ).FailOnFaulted();
            }
            else if (notification is SessionDeviceRemovingNotification)
            {
                // The removals are started and not awaited, so the handler returns before they
                // finish.
                cameraCacheService.RemoveAsync(cameras).FailOnFaulted();
                deviceCacheService.RemoveAsync(serialNumber).FailOnFaulted();
            }
        }

        private Task RefreshCacheAsync(SerialNumber serialNumber)
        {
            // The refresh is passed as the DeviceOperation argument of ConfigureDeviceAsync, with
            // Actions.DoNothing passed as the preceding argument.
            return configurationService.ConfigureDeviceAsync(
                serialNumber,
                Actions.DoNothing,
                new DeviceOperation(
                    (_, __) => cacheRefreshService.RefreshCachesAsync(serialNumber, includeManualCaches: true)));
        }
    }
}

/*
 * Keeps a per-camera cache of running application names. A camera's entry is filled from
 * IAcapService on the first GetNamesAsync call that finds none, and afterwards camera application
 * events add or drop names. A system-ready event creates an empty entry for a camera in the
 * session, and a device-removed notification deletes the entry. Start must run before any event
 * reaches the cache, and Dispose ends the three subscriptions. Lookups for one serial number are
 * serialized through configurationLocker, while event handlers rely only on locking the individual
 * sets.
 */
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Applications;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Configuration;
using CameraCompanion.Metadata.ApplicationEvent;
using CameraCompanion.Metadata.SystemReady;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Applications.Acaps.Private
{
    [SingleInstance]
    internal sealed class RunningCameraApplicationsService : IRunningCameraApplicationsService, IAutoStartedPlugin, IDisposable
    {
        /// <summary>
        /// Keyed by camera serial number and holding the names of running applications. The inner
        /// HashSet is not thread-safe, so every read and mutation locks on the set itself.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, HashSet<string>> runningAppNamesDictionary = new ConcurrentDictionary<SerialNumber, HashSet<string>>();

        private readonly ICameraApplicationEventProcessor cameraApplicationEventProcessor;

        private readonly ISystemReadyMediator systemReadyMediator;

        private readonly ISessionDeviceNotifier sessionDeviceNotifier;

        private readonly ICameraService cameraService;

        private readonly IAcapService acapService;

        private readonly IConfigurationLocker<SerialNumber> configurationLocker;

        /// <summary>
        /// Null until Start runs; the null-conditional calls in Dispose cover disposal before
        /// Start.
        /// </summary>
        private IDisposable cameraApplicationEventSubscription;

        private IDisposable systemReadySubscription;

        private IDisposable sessionDeviceSubscription;

        public RunningCameraApplicationsService(ICameraApplicationEventProcessor cameraApplicationEventProcessor,
            ISystemReadyMediator systemReadyMediator,
            ISessionDeviceNotifier sessionDeviceNotifier,
            ICameraService cameraService,
            IAcapService acapService,
            IConfigurationLocker<SerialNumber> configurationLocker)
        {
            this.cameraApplicationEventProcessor = cameraApplicationEventProcessor;
            this.systemReadyMediator = systemReadyMediator;
            this.sessionDeviceNotifier = sessionDeviceNotifier;
            this.acapService = acapService;
            this.configurationLocker = configurationLocker;
            this.cameraService = cameraService;
        }

        public void Start()
        {
            // Subscribing here rather than in the constructor means no event touches the cache
            // until the plugin is started.
            cameraApplicationEventSubscription = cameraApplicationEventProcessor.EventReceived.Subscribe(HandleApplicationEventReceived);
            systemReadySubscription = systemReadyMediator.SystemReadyChangedNotification.Subscribe(HandleSystemReadyEvent);
            // Only removal notifications reach the handler; every other session device change is
            // filtered out.
            sessionDeviceSubscription = sessionDeviceNotifier.SessionDeviceChanged.Where(n => n is SessionDeviceRemovedNotification).Subscribe(HandleDeviceRemovedEvent);
        }

        public void Dispose()
        {
            cameraApplicationEventSubscription?.Dispose();
            systemReadySubscription?.Dispose();
            sessionDeviceSubscription?.Dispose();
        }

        public async Task<ServiceResponse<IImmutableList<string>>> GetNamesAsync(Device device, CancellationToken ct)
        {
            // Holding the per-serial lock across the cache check and the camera query makes a
            // second concurrent lookup wait. It then finds the stored entry instead of querying
            // the camera again.
            using (await configurationLocker.LockAsync(device.SerialNumber, ct))
            {
                try
                {
                    if (runningAppNamesDictionary.TryGetValue(device.SerialNumber, out var runningAppNames))
                    {
                        lock (runningAppNames)
                        {
                            // The copy is made under the set's lock, so the caller gets a snapshot
                            // that later events cannot change.
                            return new ServiceResponse<IImmutableList<string>>(runningAppNames.ToImmutableArray());
                        }
                    }

                    Log.Debug($"Could not find {device} in running applications cache.");
                    // Cache miss: the camera is queried. On VapixException nothing is stored, so
                    // the next call tries again.
                    var runningApps = await acapService.GetRunningApplicationsAsync(device, ct);
                    var appNames = new HashSet<string>(runningApps.Select(a => a.Name));
                    // The update delegate returns the fresh set, so any entry stored meanwhile,
                    // such as an empty one from a system-ready event, is replaced by the camera's
                    // current list.
                    runningAppNamesDictionary.AddOrUpdate(device.SerialNumber, appNames, (serialNumber, existingHashSet) => appNames);
                    // The set is already reachable through the dictionary, so an application event
                    // could change it while the copy is taken.
                    lock (appNames)
                    {
                        return new ServiceResponse<IImmutableList<string>>(appNames.ToImmutableArray());
                    }
                }
                catch (VapixException e)
                {
                    Log.Warn($"Failed to fetch running applications from {device}. {e}");
                    return ServiceResponse<IImmutableList<string>>.FailedResponse;
                }
            }
        }

        private void HandleSystemReadyEvent(SystemReadyChangedNotification notification)
        {
            // Cameras outside the session get no entry, which keeps the cache from gaining serial
            // numbers nothing will clear.
            var currentDevice = cameraService.TryGetDevice(notification.SerialNumber);
            if (currentDevice == null)
            {
                Log.Debug("Ignoring event for device not in session.");
                return;
            }

            Log.Debug($"Retrieved system ready event for {notification.SerialNumber}");
            // Adds an empty set only when none exists and keeps an existing set unchanged. For
            // example, after system ready for camera C1, an Initialized event for "X" gives {X},
            // and GetNamesAsync returns ["X"] without querying the camera.
            runningAppNamesDictionary.AddOrUpdate(notification.SerialNumber, CreateEmptyHashSet, UseExistingHashSet);
        }

        /// <summary>
        /// Events are applied only to a camera that already has an entry; for any other camera the
        /// next lookup asks the camera for all its running applications. Operations other than
        /// Initialized and Deleted leave the set unchanged.
        /// </summary>
        private void HandleApplicationEventReceived(CameraApplicationEventNotification notification)
        {
            if (!runningAppNamesDictionary.TryGetValue(notification.SerialNumber, out var hashSet))
            {
                return;
            }

            lock (hashSet)
            {
                switch (notification.Operation)
                {
                    case CameraApplicationOperation.Initialized:
                        // HashSet ignores a duplicate Add and treats Remove of an absent name as a
                        // no-op, so repeated or out-of-order events cannot throw.
                        hashSet.Add(notification.AppName);
                        break;
                    case CameraApplicationOperation.Deleted:
                        hashSet.Remove(notification.AppName);
                        break;
                }
            }
        }

        private void HandleDeviceRemovedEvent(SessionDeviceNotification notification)
        {
            // TryRemove returns false for a camera that was never cached, so only real removals
            // are logged. A later lookup for the same camera queries it again.
            if (runningAppNamesDictionary.TryRemove(notification.SerialNumber, out _))
            {
                Log.Info($"Removed {notification.SerialNumber} from running applications cache.");
            }
        }

        /// <summary>
        /// Update delegate for AddOrUpdate that leaves the current set in place.
        /// </summary>
        private static HashSet<string> UseExistingHashSet(SerialNumber serialNumber, HashSet<string> existingHashSet)
        {
            return existingHashSet;
        }

        /// <summary>
        /// Add delegate for AddOrUpdate. Each camera gets its own new set, so a lock on one
        /// camera's set never blocks another camera.
        /// </summary>
        private static HashSet<string> CreateEmptyHashSet(SerialNumber serialNumber)
        {
            return new HashSet<string>();
        }
    }
}

/*
 * Coordinates refresh, initialization and removal across all registered camera cache plugins. A
 * refresh takes the configuration lock for the affected cameras. It runs every High-priority
 * plugin to completion before starting the Normal-priority ones, and the plugins within each phase
 * are started together and awaited with Task.WhenAll. A VapixException or DeviceDiskException from
 * the High phase is held back so the Normal phase still runs, and it is rethrown afterwards.
 * Removal takes the same lock as refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Storage.Disks;
using Common;

namespace CameraCompanion.Configuration.Caching.Private
{
    [SingleInstance]
    internal class CameraCacheService : ICameraCacheService
    {
        /// <summary>
        /// Acquired for the whole operation by both RefreshAsync(cameras) and RemoveAsync.
        /// </summary>
        private readonly IConfigurationLocker<Camera> configurationLocker;
        private readonly ICameraService cameraService;
        /// <summary>
        /// Every registered plugin; each refresh phase selects a subset of these by
        /// RefreshPriority.
        /// </summary>
        private readonly IEnumerable<ICachePlugin> cachePlugins;

        public CameraCacheService(
            ICameraService cameraService,
            IEnumerable<ICachePlugin> cachePlugins,
            IConfigurationLocker<Camera> configurationLocker)
        {
            this.cameraService = cameraService;
            this.cachePlugins = cachePlugins;
            this.configurationLocker = configurationLocker;
        }

        public Task RefreshAsync(SerialNumber serialNumber, bool includeManualCaches, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            // An unknown serial number yields an already completed task, and nothing is refreshed
            // or logged.
            return this.cameraService.TryGetDevice(serialNumber, out var device)
                ? this.RefreshAsync(this.cameraService.GetCamerasForDevice(device), includeManualCaches, ct)
                : Task.CompletedTask;
        }

        public async Task RefreshAsync(
            IEnumerable<Camera> cameras,
            bool includeManualCaches,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameras);
            // An empty set returns before the lock is taken or any log line is written.
            if (!cameras.Any()) return;

            using (await this.configurationLocker.LockAsync(cameras, ct))
            {
                await Log.Context(async delegate
                {
                    string cameraText = string.Join(", ", cameras);
                    Log.Info($"Start refreshing caches for cameras {cameraText}");

                    // Holds the single deferred device or disk error that is rethrown after the
                    // Normal phase.
                    Exception exception = null;
                    try
                    {
                        await this.RefreshPriorityCachesAsync(cameras, RefreshPriority.High, includeManualCaches, ct);
                    }
                    catch (Exception ex) when (ex.IsNotFatal())
                    {
                        // Awaiting Task.WhenAll surfaces the first failed plugin's exception. A
                        // device or disk error is stored so the Normal caches still refresh. Any
                        // other non-fatal exception is rethrown, and the Normal phase is skipped.
                        if (ex is VapixException || ex is DeviceDiskException)
                        {
                            exception = ex;
                        }
                        else
                        {
                            throw;
                        }
                    }

                    try
                    {
                        await this.RefreshPriorityCachesAsync(cameras, RefreshPriority.Normal, includeManualCaches, ct);
                    }
                    catch (Exception ex) when (ex.IsNotFatal())
                    {
                        // A Normal-phase device or disk error is stored only when the High phase
                        // stored none; otherwise the Normal-phase exception propagates as it is.
                        // For example, a High-phase VapixException followed by a Normal-phase
                        // DeviceDiskException surfaces the DeviceDiskException.
                        if (exception == null && (ex is VapixException || ex is DeviceDiskException))
                        {
                            exception = ex;
                        }
                        else
                        {
                            throw;
                        }
                    }

                    // The completion line below is logged only when neither phase stored an error.
                    if (exception != null)
                    {
                        throw exception;
                    }

                    Log.Info($"Completed refreshing caches for cameras {cameraText}");
                });
            }
        }

        /// <summary>
        /// Passes the cameras to each plugin in registration order; an empty set reaches no plugin.
        /// </summary>
        public void Initialize(IEnumerable<Camera> cameras)
        {
            Parameter.RequiresNotNull(cameras);
            if (!cameras.Any()) return;

            foreach (var cachePlugin in this.cachePlugins)
            {
                cachePlugin.Initialize(cameras);
            }
        }

        public async Task RemoveAsync(IEnumerable<Camera> cameras)
        {
            #pragma warning disable AV1510 // Catch of exception handled by FailOnFaulted() extension
            // CancellationToken.None means the caller cannot cancel the wait for this lock.
            using (await this.configurationLocker.LockAsync(cameras, CancellationToken.None))
            {
                foreach (var camera in cameras)
                {
                    Log.Info($"Remove caches started for camera: {camera}");
                    foreach (var cachePlugin in this.cachePlugins)
                    {
                        // Each removal task is handed to FailOnFaulted instead of being awaited,
                        // so the loop moves on as soon as RemoveAsync returns its task.
                        cachePlugin
                            .RemoveAsync(camera)
                            .FailOnFaulted();
                    }

                    Log.Info($"Remove caches finished for camera: {camera}");
                }
            }
            #pragma warning restore AV1510
        }

        /// <summary>
        /// The Where and Select queries are deferred; Task.WhenAll enumerates them once, and that
        /// is when every plugin of this priority is started.
        /// </summary>
        private Task RefreshPriorityCachesAsync(
            IEnumerable<Camera> cameras,
            RefreshPriority priority,
            bool includeManualCaches,
            CancellationToken ct)
        {
            IEnumerable<ICachePlugin> priorityCaches = this.cachePlugins.Where(cache => cache.RefreshPriority == priority);

            return Task.WhenAll(
                includeManualCaches
                    ? ForceRefreshManualCaches(priorityCaches, cameras, ct)
                    : RefreshCaches(priorityCaches, cameras, ct));
        }

        /// <summary>
        /// Manual plugins get ForceRefreshAsync and the rest get RefreshAsync. For a manual plugin
        /// A and an automatic plugin B, the result is A.ForceRefreshAsync followed by
        /// B.RefreshAsync.
        /// </summary>
        private static IEnumerable<Task> ForceRefreshManualCaches(
            IEnumerable<ICachePlugin> cachePlugins, 
            IEnumerable<Camera> cameras,
            CancellationToken ct)
        {
            var manualCachePlugins = cachePlugins.OfType<Caching.Manual.IManuallyRefreshedCachePlugin>();

            // Except returns distinct elements, so a plugin instance that appears twice in the
            // input is refreshed only once here.
            var automaticCachePlugins = cachePlugins.Except(manualCachePlugins);

            return manualCachePlugins.Select(c => c.ForceRefreshAsync(cameras, ct)).Concat(
                automaticCachePlugins.Select(c => c.RefreshAsync(cameras, ct)));
        }

        private static IEnumerable<Task> RefreshCaches(
            IEnumerable<ICachePlugin> cachePlugins,
            IEnumerable<Camera> cameras,
            CancellationToken ct)
        {
            // With manual caches excluded, manual plugins get the ordinary RefreshAsync like any
            // other plugin.
            return cachePlugins.Select(c => c.RefreshAsync(cameras, ct));
        }
    }
}

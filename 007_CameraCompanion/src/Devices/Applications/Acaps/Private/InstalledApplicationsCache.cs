/*
 * Caches the list of applications installed on each device, keyed by serial number. The list is
 * queried from the device only when the current user is an administrator. For anyone else, and
 * after a failed query, the entry is set to the last cached value or to the empty default. Batch
 * refreshes query each device once, however many cameras it exposes. Removal takes a per-serial
 * lock and keeps the entry while the camera service still reports a device with that serial.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Vapix.Applications;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Vapix.Application;
using Common;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Devices.Applications.Acaps.Private
{
    [SingleInstance]
    internal class InstalledApplicationsCache :
        DeviceCacheBase<IReadOnlyCollection<CameraApplicationV2>>,
        ICachePlugin,
        IInstalledApplicationsCache
    {
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        private readonly ICameraService cameraService;
        private readonly IApplicationClientWrapper applicationClientWrapper;

        /// <summary>
        /// Holds one AsyncLock per serial number, created on first removal and kept from then on.
        /// Removals for the same serial run one at a time, while removals for different serials do
        /// not block each other.
        /// </summary>
        private readonly ConcurrentDictionary<string, AsyncLock> installedAcapsCacheLocks =
            new ConcurrentDictionary<string, AsyncLock>();

        public InstalledApplicationsCache(
            ITaskCache<SerialNumber, IReadOnlyCollection<CameraApplicationV2>> taskCache,
            ICurrentUserAccessLevelService currentUserAccessLevelService,
            ICameraService cameraService,
            IApplicationClientWrapper applicationClientWrapper) : base(taskCache)
        {
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.cameraService = cameraService;
            this.applicationClientWrapper = applicationClientWrapper;
        }

        public RefreshPriority RefreshPriority => RefreshPriority.Normal;

        public Task<IReadOnlyCollection<CameraApplicationV2>> GetInstalledApplicationsAsync(
            SerialNumber serialNumber)
        {
            // Cameras on the same device share a serial number, so they all get the same cached
            // list.
            return GetCachedValueAsync(serialNumber);
        }

        public async Task RefreshAsync(Camera camera, CancellationToken ct)
        {
            // Listing of installed applications requires administrator access
            if (currentUserAccessLevelService.CurrentUserAccessLevel != UserAccessLevel.Administrator)
            {
                // Non-administrators get no device request, so the cache keeps the last value or
                // the empty default.
                SetLastCachedValueOrDefault(camera.SerialNumber);
                return;
            }

            try
            {
                // GetInstalledAcapsFromCameraAsync is the fetch step that UpdateDeviceCacheAsync
                // runs to get the new value.
                await UpdateDeviceCacheAsync(camera, ct, GetInstalledAcapsFromCameraAsync);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Warn($"Could not update the cache with installed acaps from: {camera}, {e}");
                // The cache entry is given a value before rethrowing, so readers still get a list
                // and the caller still sees the failure.
                SetLastCachedValueOrDefault(camera.SerialNumber);
                throw;
            }
        }

        public Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameras, nameof(cameras));

            // Cameras are grouped by Device and only the first camera of each group is refreshed.
            // For example, four cameras on one device produce a single request.
            return Task.WhenAll(
                from g in cameras.GroupBy(c => c.Device) select RefreshAsync(g.First(), ct));
        }

        public void Initialize(IEnumerable<Camera> cameras)
        {
            Parameter.RequiresNotNull(cameras, nameof(cameras));

            // Distinct keeps a serial shared by several cameras from being initialized more than
            // once.
            foreach (var serialNumber in (from c in cameras select c.SerialNumber).Distinct())
            {
                InitializeCachedValue(serialNumber);
            }
        }

        public async Task RemoveAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));

            var serialNumber = camera.SerialNumber;

            using (await installedAcapsCacheLocks
                .GetOrAdd(serialNumber, _ => new AsyncLock())
                .LockAsync())
            {
                // The check runs inside the lock, so two concurrent removals for one serial check
                // and remove in turn. The entry is kept while a device with this serial is still
                // known.
                if (cameraService.TryGetDevice(camera.SerialNumber, out _))
                {
                    return;
                }

                RemoveCachedValue(serialNumber);
            }
        }

        protected override IReadOnlyCollection<CameraApplicationV2> GetDefaultValue(
            SerialNumber serialNumber)
        {
            return new CameraApplicationV2[] { };
        }

        private async Task<IReadOnlyCollection<CameraApplicationV2>> GetInstalledAcapsFromCameraAsync(
            Camera camera,
            CancellationToken ct)
        {
            // The sequence is materialized once and wrapped read-only, so cached readers cannot
            // change it.
            return (await applicationClientWrapper.ListInstalledApplicationsV2Async(camera.Device, ct))
                .ToList()
                .AsReadOnly();
        }
    }
}

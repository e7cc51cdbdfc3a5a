/*
 * Caches, per camera serial number, the disks a device reports and the capabilities of each, using
 * the task cache passed to the base class. A refresh fetches the disk list and then each disk's
 * capabilities through the disk client. Each serial number has its own async lock, which removal
 * also takes, so a removal cannot interleave with a fetch for the same camera. Viewers never fetch
 * and get the last cached value instead. On a failure the entry is either reset to an empty,
 * unsuccessful default or keeps its previous value, and the exception is rethrown either way.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Vapix.Disks;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Vapix.Disks;
using Common;
using Common.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.Disks.Private
{
    [SingleInstance]
    internal class DiskCapabilitiesCache : DeviceCacheBase<DiskCapabilitiesInfo>, IDiskCapabilitiesCache, IDiskCache, ICachePlugin
    {
        private readonly IDiskClientWrapper diskClientWrapper;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        private readonly ICameraService cameraService;
        private readonly IProductTypeService productTypeService;

        /// <summary>
        /// Holds one lock per serial number string, created on the first refresh or removal.
        /// RefreshAsync and RemoveAsync for the same camera share it, while different cameras
        /// proceed in parallel.
        /// </summary>
        private readonly ConcurrentDictionary<string, AsyncLock> diskCapabilitiesCacheLocks = new ConcurrentDictionary<string, AsyncLock>();

        public DiskCapabilitiesCache(
            IDiskClientWrapper diskClientWrapper,
            ITaskCache<SerialNumber, DiskCapabilitiesInfo> taskCache,
            ICurrentUserAccessLevelService currentUserAccessLevelService,
            ICameraService cameraService,
            IProductTypeService productTypeService)
            : base(taskCache)
        {
            this.diskClientWrapper = diskClientWrapper;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.cameraService = cameraService;
            this.productTypeService = productTypeService;
        }

        /// <inheritdoc />
        public RefreshPriority RefreshPriority => RefreshPriority.Normal;

        /// <inheritdoc/>
        public async Task<IReadOnlyDictionary<Disk, DiskCapabilities>> GetDiskCapabilitiesAsync(SerialNumber serialNumber)
        {
            // Returns only the dictionary; callers that need SuccessfullyRetrievedDisks use
            // GetDiskInfoAsync instead.
            var info = await GetCachedValueAsync(serialNumber);
            return info.DiskCapabilities;
        }

        /// <inheritdoc/>
        public Task<DiskCapabilitiesInfo> GetDiskInfoAsync(SerialNumber serialNumber)
        {
            return GetCachedValueAsync(serialNumber);
        }

        /// <inheritdoc/>
        public async Task RefreshAsync(Camera camera, CancellationToken ct)
        {
            // viewers always use last cached value, since a viewer is not allowed to list or retrieve disk capabilities
            if (this.currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Viewer)
            {
                SetLastCachedValueOrDefault(camera.SerialNumber);
                return;
            }

            // We need a lock while fetching the disk capabilitites, so that
            // the status controls can access the last cached independently.
            var refreshLock = diskCapabilitiesCacheLocks.GetOrAdd((string)camera.SerialNumber, serialNumber => new AsyncLock());
            // Waiting for the lock ignores ct, so a canceled refresh still queues behind a running
            // one; ct only reaches the fetch itself.
            using (await refreshLock.LockAsync(CancellationToken.None))
            {
                try
                {
                    // GetDiskCapabilitiesAsync below is the fetch delegate handed to the
                    // base-class update.
                    await this.UpdateDeviceCacheAsync(camera, ct, this.GetDiskCapabilitiesAsync);
                }
                catch (DeviceDiskException e)
                {
                    Log.Warn($"Camera has storage issues. {camera}. {e}");
                    // A disk error replaces the entry with the empty default
                    // (SuccessfullyRetrievedDisks false) rather than keeping older data, and then
                    // rethrows.
                    UpdateCachedValue(camera.SerialNumber, GetDefaultValue(camera.SerialNumber));
                    throw;
                }
                catch (System.Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to get disk capabilities for {camera}, {e}");
                    // Other non-fatal errors keep the previous value, so a transient failure does
                    // not blank the disks. Fatal exceptions skip both handlers.
                    SetLastCachedValueOrDefault(camera.SerialNumber);
                    throw;
                }
            }
        }

        /// <inheritdoc/>
        public Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameras);

            // DistinctBy keeps the first camera for each serial number, so each lock is taken once
            // per call. The refreshes run concurrently, and the returned task faults if any of
            // them rethrows, for example when one of three cameras fails.
            return Task.WhenAll(cameras.DistinctBy(c => c.SerialNumber).Select(c => RefreshAsync(c, ct)));
        }

        /// <inheritdoc/>
        public void Initialize(IEnumerable<Camera> cameras)
        {
            Parameter.RequiresNotNull(cameras);

            var serialNumbers = cameras.Select(c => c.SerialNumber);
            foreach (var serialNumber in serialNumbers)
            {
                InitializeCachedValue(serialNumber);
            }
        }

        /// <inheritdoc/>
        public async Task RemoveAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera);

            // We need a lock while fetching the disk layout, so that status controls can access the
            // last cached value independently.
            var serialNumber = camera.SerialNumber;
            var refreshLock = this.diskCapabilitiesCacheLocks.GetOrAdd((string)serialNumber, _ => new AsyncLock());
            using (await refreshLock.LockAsync(CancellationToken.None))
            {
                // In some rare cases, the camera can still be in cameraService after calling remove
                if (this.cameraService.TryGetDevice(serialNumber) != null)
                {
                    return;
                }

                this.RemoveCachedValue(serialNumber);
            }
        }

        /// <inheritdoc />
        protected override DiskCapabilitiesInfo GetDefaultValue(SerialNumber serialNumber)
        {
            // An empty map marked unsuccessful lets consumers tell "not retrieved" apart from a
            // device that truly lists zero disks, which yields an empty map marked successful.
            return new DiskCapabilitiesInfo(
                diskCapabilities: new ReadOnlyDictionary<Disk, DiskCapabilities>(
                    new Dictionary<Disk, DiskCapabilities>(new DiskEqualityComparer())),
                successfullyRetrievedDisks: false);
        }

        private async Task<DiskCapabilitiesInfo> GetDiskCapabilitiesAsync(Camera camera, CancellationToken ct)
        {
            var device = camera.Device;
            var productType = this.productTypeService.Get(camera.SerialNumber);
            var disks = await this.diskClientWrapper.ListDisksAsync(device, productType, ct);
            var diskCapabilities = new Dictionary<Disk, DiskCapabilities>(new DiskEqualityComparer());
            foreach (var disk in disks)
            {
                // Capabilities are requested one disk at a time. If any call throws, this method
                // returns nothing to cache, and a repeated disk Id overwrites the earlier entry.
                diskCapabilities[disk] = await this.diskClientWrapper.GetCapabilitiesAsync(device, disk.Id, ct);
            }

            return new DiskCapabilitiesInfo(diskCapabilities, true);
        }

        /// <summary>
        /// Keys disks by Id alone, so two Disk objects with the same Id count as one key. A null
        /// disk or null Id hashes to 0, and two null Ids compare equal.
        /// </summary>
        private class DiskEqualityComparer : IEqualityComparer<Disk>
        {
            public bool Equals(Disk x, Disk y) => object.Equals(x?.Id, y?.Id);

            public int GetHashCode(Disk obj) => obj?.Id?.GetHashCode() ?? 0;
        }
    }
}

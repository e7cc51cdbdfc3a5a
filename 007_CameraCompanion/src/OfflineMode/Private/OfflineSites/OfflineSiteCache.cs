/*
 * Keeps an in-memory map of offline sites, keyed by site id, that is loaded once from the file
 * repository and written back in full after each change. Initialize starts the load on a
 * background task. Every public method first awaits the completion source that is set at the end
 * of that load, so callers wait until the stored sites are in memory. After that, reads and writes
 * run under one async lock, so a change and its save to disk never interleave with another
 * operation.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CameraCompanion.Common.Service;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
using CameraCompanion.OfflineMode.Private.OfflineSites.Persistance;
using Common;

namespace CameraCompanion.OfflineMode.Private.OfflineSites
{
    [SingleInstance]
    class OfflineSiteCache : IOfflineSiteCache
    {
        private readonly IOfflineSiteFileRepository offlineSiteFileRepository;
        /// <summary>
        /// Serializes every operation, including the awaited save inside writes; the concurrent
        /// dictionary alone would not keep the map and the saved file in step.
        /// </summary>
        private readonly AsyncLock cacheLock = new AsyncLock();

        private readonly ConcurrentDictionary<string, OfflineSite> offlineSites = new ConcurrentDictionary<string, OfflineSite>();

        /// <summary>
        /// Only InitializeCacheAsync completes this; if Initialize is never called or the load
        /// never reaches TrySetResult, every public method waits forever.
        /// </summary>
        private readonly TaskCompletionSource<bool> initializeCacheTcs = new TaskCompletionSource<bool>();

        public OfflineSiteCache(IOfflineSiteFileRepository offlineSiteFileRepository)
        {
            this.offlineSiteFileRepository = offlineSiteFileRepository;
        }

        public void Initialize()
        {
            // Task.Run lets Initialize return at once while the repository read happens in the
            // background.
            Task.Run(InitializeCacheAsync).FailOnFaulted();
        }

        public async Task<IEnumerable<OfflineSite>> GetAllSitesAsync()
        {
            await initializeCacheTcs.Task;

            using (await cacheLock.LockAsync())
            {
                Log.Trace("Fetching all sites.");
                // ToList copies the values, so the caller's list is not changed by later adds or
                // removes; the OfflineSite objects themselves are the cached instances.
                return offlineSites.Values.ToList();
            }
        }

        public async Task<ServiceResponse<OfflineSite>> TryGetSiteAsync(string siteId)
        {
            siteId.RequiresNotNullOrWhiteSpace();
            await initializeCacheTcs.Task;

            using (await cacheLock.LockAsync())
            {
                Log.Trace($"Fetching site with id {siteId}.");
                // An unknown id yields FailedResponse rather than null or an exception.
                return offlineSites.TryGetValue(siteId, out var site) ? new ServiceResponse<OfflineSite>(site) : ServiceResponse<OfflineSite>.FailedResponse;
            }
        }

        public async Task<ServiceResponse<OfflineDevice>> TryGetDeviceAsync(string siteId, SerialNumber serialNumber)
        {
            siteId.RequiresNotNullOrWhiteSpace();
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();

            await initializeCacheTcs.Task;

            using (await cacheLock.LockAsync())
            {
                if (!offlineSites.TryGetValue(siteId, out var site))
                {
                    return ServiceResponse<OfflineDevice>.FailedResponse;
                }

                // Devices are matched by serial number; if two share one, the first is returned.
                var camera = site.Devices.FirstOrDefault(d => d.SerialNumber == serialNumber);
                if (camera == null)
                {
                    Log.Warn($"Could not find device with serial {serialNumber} in cache.");
                    return ServiceResponse<OfflineDevice>.FailedResponse;
                }

                return new ServiceResponse<OfflineDevice>(camera);
            }
        }

        public async Task AddOrUpdateSiteAsync(OfflineSite offlineSite)
        {
            offlineSite.RequiresNotNull();

            await initializeCacheTcs.Task;

            using (await cacheLock.LockAsync())
            {
                Log.Debug($"Add/update site {offlineSite.Id}.");

                // The update delegate ignores the old value, so an existing site is replaced whole
                // rather than merged.
                offlineSites.AddOrUpdate(offlineSite.Id, offlineSite, (k, v) => offlineSite);
                // The whole collection is saved, not just the changed site, while the lock is
                // still held, so the file matches memory when the call returns.
                await offlineSiteFileRepository.SaveSitesAsync(offlineSites.Values);
            }
        }

        public async Task<bool> RemoveSiteAsync(string siteId)
        {
            siteId.RequiresNotNullOrWhiteSpace();

            await initializeCacheTcs.Task;

            using (await cacheLock.LockAsync())
            {
                Log.Debug($"Removing site {siteId} from cache.");

                // An unknown id returns false and leaves the file untouched.
                if (!offlineSites.TryRemove(siteId, out _))
                {
                    Log.Info($"Could not remove site {siteId} from offline sites cache.");
                    return false;
                }

                await offlineSiteFileRepository.SaveSitesAsync(offlineSites.Values);
                return true;
            }
        }

        public async Task<bool> RemoveDeviceAsync(string siteId, SerialNumber serialNumber)
        {
            siteId.RequiresNotNullOrWhiteSpace();
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();

            await initializeCacheTcs.Task;

            using (await cacheLock.LockAsync())
            {
                if (!offlineSites.TryGetValue(siteId, out var site))
                {
                    Log.Info($"Could not remove device from cache, site {siteId} doesn't exist in cache.");
                    return false;
                }

                var camera = site.Devices.FirstOrDefault(d => d.SerialNumber == serialNumber);
                // Returns true and saves even when no device has that serial; false only means the
                // site itself was missing.
                if (camera != null)
                {
                    // Removes the device from the cached site's own Devices list in place.
                    site.Devices.Remove(camera);
                }

                await offlineSiteFileRepository.SaveSitesAsync(offlineSites.Values);
                return true;
            }
        }

        private async Task InitializeCacheAsync()
        {
            using (await cacheLock.LockAsync())
            {
                var storedSites = await offlineSiteFileRepository.GetSitesAsync();

                foreach (var offlineSite in storedSites)
                {
                    // AddOrUpdate means a repeated id in the stored data keeps the last entry
                    // instead of throwing.
                    offlineSites.AddOrUpdate(offlineSite.Id, offlineSite, (k, v) => offlineSite);
                }

                // Set inside the lock, so waiting callers resume but must still acquire the lock
                // after this method releases it.
                initializeCacheTcs.TrySetResult(true);
            }
        }
    }
}

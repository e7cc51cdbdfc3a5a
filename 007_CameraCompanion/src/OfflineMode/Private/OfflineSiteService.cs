/*
 * Keeps the local cache of offline sites in step with add, remove and query requests. Adding or
 * renaming writes the site to the cache with whatever devices it already held, then hands the id
 * and name to the synchronizer and returns its result. Removing first removes each of the site's
 * devices through the device service and only then drops the site from the cache. Whether offline
 * mode is enabled for a site comes down to whether the cache holds that id.
 */
namespace CameraCompanion.OfflineMode.Private
{
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using CameraCompanion.OfflineMode.Private.OfflineSites;

    internal class OfflineSiteService : IOfflineSiteService
    {
        private readonly IOfflineSiteCache offlineSiteCache;
        private readonly IOfflineSiteSynchronizer offlineSiteSynchronizer;
        private readonly IOfflineDeviceService offlineDeviceService;

        public OfflineSiteService(IOfflineSiteCache offlineSiteCache, IOfflineSiteSynchronizer offlineSiteSynchronizer, IOfflineDeviceService offlineDeviceService)
        {
            this.offlineSiteCache = offlineSiteCache;
            this.offlineSiteSynchronizer = offlineSiteSynchronizer;
            this.offlineDeviceService = offlineDeviceService;
        }

        /// <inheritdoc />
        public async Task<SynchronizationResult> AddOrUpdateAsync(string id, string name, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id);
            Parameter.RequiresNotNullOrWhiteSpace(name);

            Log.Info($"Adding offline site, id: {id}, name: {name}.");
            // Renaming an existing site keeps its cached device list; an id not yet cached starts
            // with an empty list.
            var site = await this.offlineSiteCache.TryGetSiteAsync(id);
            var oldDevices = Enumerable.Empty<OfflineSites.Model.OfflineDevice>();
            if (site.TryGetResult(out var offlineSite))
            {
                oldDevices = offlineSite.Devices;
            }

            await this.offlineSiteCache.AddOrUpdateSiteAsync(new OfflineSites.Model.OfflineSite(id, name, oldDevices.ToList()));

            // The cache is written before synchronizing, so the site stays stored even when
            // synchronization fails or is cancelled.
            return await this.offlineSiteSynchronizer.SynchronizeAsync(id, name, ct);
        }

        /// <inheritdoc />
        public async Task<bool> RemoveAsync(string id, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id);
            Log.Info($"Removing offline site {id}.");

            var siteResult = await this.offlineSiteCache.TryGetSiteAsync(id);

            if (siteResult.TryGetResult(out var site) == false)
            {
                Log.Warn($"Site {id} not found when trying to remove offline site.");
                return false;
            }

            // Devices are removed concurrently from a snapshot taken by ToList. If any removal
            // throws, WhenAll rethrows and the site is not removed from the cache.
            await Task.WhenAll(site.Devices.ToList().Select(d => this.offlineDeviceService.RemoveAsync(d.SerialNumber, ct)));

            await this.offlineSiteCache.RemoveSiteAsync(id);

            return true;
        }

        /// <inheritdoc />
        public async Task<bool> IsOfflineModeEnabledAsync(string id, CancellationToken ct)
        {
            // True only when the cache returns a site for the id.
            var site = await this.offlineSiteCache.TryGetSiteAsync(id);

            return site.Success;
        }
    }
}

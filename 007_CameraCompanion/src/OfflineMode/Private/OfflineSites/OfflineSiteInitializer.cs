/*
 * Auto-started plugin whose Start kicks off the offline site cache's background load; Dispose has
 * nothing to release.
 */
using CameraCompanion.ApplicationStartup.Services;

namespace CameraCompanion.OfflineMode.Private.OfflineSites
{
    class OfflineSiteInitializer : IAutoStartedPlugin
    {
        private readonly IOfflineSiteCache offlineSiteCache;

        public OfflineSiteInitializer(IOfflineSiteCache offlineSiteCache)
        {
            this.offlineSiteCache = offlineSiteCache;
        }

        public void Start()
        {
            this.offlineSiteCache.Initialize();
        }

        public void Dispose()
        {
        }
    }
}

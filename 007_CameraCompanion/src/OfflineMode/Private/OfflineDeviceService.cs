/*
 * Removes a device from the offline data of the current site. It deletes the offline user
 * credentials for the serial number, then removes the device from the offline site cache.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.OfflineMode.Private.OfflineSites;
using CameraCompanion.OfflineMode.Private.OfflineSites.OfflineCredentials;
using CameraCompanion.Sites;
using Common;

namespace CameraCompanion.OfflineMode.Private
{
    internal class OfflineDeviceService : IOfflineDeviceService
    {
        private readonly IOfflineSiteCache offlineSiteCache;
        private readonly IOfflineDeviceCredentialService offlineDeviceCredentialService;
        private readonly ISiteService siteService;

        public OfflineDeviceService(
            IOfflineSiteCache offlineSiteCache,
            IOfflineDeviceCredentialService offlineDeviceCredentialService,
            ISiteService siteService)
        {
            this.offlineSiteCache = offlineSiteCache;
            this.offlineDeviceCredentialService = offlineDeviceCredentialService;
            this.siteService = siteService;
        }

        public async Task<bool> RemoveAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Log.Debug($"Removing offline device {serialNumber}");

            // Without a current site, nothing is removed and false is returned.
            if (!siteService.TryGetCurrentSite(out var site))
            {
                Log.Warn("Unable to remove offline device because there was no current site.");
                return false;
            }

            var removeUserOnDeviceResult = await offlineDeviceCredentialService.RemoveUserOnDevicesAsync(site.Id, serialNumber, ct);
            // Runs even when credential removal returned false, so a partial removal is possible.
            var removeDeviceRemoveDeviceResult = await offlineSiteCache.RemoveDeviceAsync(site.Id, serialNumber);

            // True only when both steps report success; for example, credentials removed but the
            // device missing from the cache gives false.
            return removeUserOnDeviceResult && removeDeviceRemoveDeviceResult;
        }
    }
}

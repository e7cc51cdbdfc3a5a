using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
using Common;

namespace CameraCompanion.OfflineMode.Private.OfflineSites
{
    /// <summary>
    /// Offline Site store local data locally on computer.
    /// The service stores local data locally on computer.
    /// </summary>
    internal interface IOfflineSiteCache
    {
        /// <summary>
        /// Recover all sites from persistent storage for start up.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Returns all sites in the cache, unless cache was cleared while reading all.
        /// </summary>
        Task<IEnumerable<OfflineSite>> GetAllSitesAsync();
        /// <summary>
        /// Results come wrapped in ServiceResponse, so a missing site or device gives an empty
        /// response.
        /// </summary>
        Task<ServiceResponse<OfflineSite>> TryGetSiteAsync(string siteId);
        Task<ServiceResponse<OfflineDevice>> TryGetDeviceAsync(string siteId, SerialNumber serialNumber);
        Task AddOrUpdateSiteAsync(OfflineSite offlineSite);
        /// <summary>
        /// Returns whether anything was removed.
        /// </summary>
        Task<bool> RemoveSiteAsync(string siteId);
        Task<bool> RemoveDeviceAsync(string siteId, SerialNumber serialNumber);
    }
}

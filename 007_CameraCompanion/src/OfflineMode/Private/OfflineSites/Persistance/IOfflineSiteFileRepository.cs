/*
 * Declares an async store for offline sites: one call saves a whole sequence of OfflineSite
 * objects and another reads the sequence back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Persistance
{
    interface IOfflineSiteFileRepository
    {
        Task SaveSitesAsync(IEnumerable<OfflineSite> sites);
        Task<IEnumerable<OfflineSite>> GetSitesAsync();
    }
}

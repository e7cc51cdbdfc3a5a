using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.OfflineMode.Private.OfflineSites
{
    /// <summary>
    /// Synchronizes local and cloud data for offline sites.
    /// </summary>
    internal interface IOfflineSiteSynchronizer
    {
        /// <summary>
        /// Aims to ensure that user site details from connect have been locally stored.
        /// </summary>
        /// <param name="siteId">A unique identifier for a site.</param>
        /// <param name="siteName">Name of the site.</param>
        Task<SynchronizationResult> SynchronizeAsync(string siteId, string siteName, CancellationToken ct);
    }
}

using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.OfflineMode
{
    /// <summary>
    /// Service deals with setting-up and access to an offline site.
    /// </summary>
    public interface IOfflineSiteService
    {
        /// <summary>
        /// Adds a new site or updates an existing one under the same id, and reports how the
        /// synchronization went.
        /// </summary>
        Task<SynchronizationResult> AddOrUpdateAsync(string id, string name, CancellationToken ct);
        
        Task<bool> RemoveAsync(string id, CancellationToken ct);

        /// <summary>
        /// Tells, per site id, whether offline mode is enabled.
        /// </summary>
        Task<bool> IsOfflineModeEnabledAsync(string id, CancellationToken ct = default);
    }
}

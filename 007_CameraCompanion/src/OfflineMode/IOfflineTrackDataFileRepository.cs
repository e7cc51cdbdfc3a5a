using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.OfflineMode.Private.OfflineSites.Persistance.Measuring;

namespace CameraCompanion.OfflineMode
{
    /// <summary>
    /// Stores track data collected while in offline mode.
    /// </summary>
    internal interface IOfflineTrackDataFileRepository
    {
        /// <summary>
        /// Track data is kept in a file until ClearTrackDataAsync clears it.
        /// </summary>
        Task SaveTrackDataAsync(OfflineTrackData trackData);

        Task ClearTrackDataAsync();

        Task<IEnumerable<OfflineTrackData>> GetTrackDataAsync();
    }
}

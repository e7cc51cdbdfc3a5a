using System.Threading.Tasks;
using CameraCompanion.Configuration.Caching.ForceCacheRefresh;
using CameraCompanion.Configuration.Caching.Manual;

namespace CameraCompanion.Recordings.Schedules.Cache
{
    /// <summary>
    /// Cache for <see cref="ScheduleInfo"/> by device serial number.
    /// </summary>
    public interface IScheduleCache : IRecordingCache, IManuallyRefreshedCachePlugin
    {
        /// <summary>
        /// Returns the cached ScheduleInfo for one device, keyed by its serial number.
        /// </summary>
        Task<ScheduleInfo> GetSchedulesAsync(global::Common.SerialNumber serialNumber);
    }
}

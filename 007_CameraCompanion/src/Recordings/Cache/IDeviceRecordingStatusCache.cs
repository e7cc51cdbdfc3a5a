/*
 * Caches recording status per camera and disk, and extends the general recording cache with manual
 * refresh support. It also receives storage disruption notifications through UpdateAsync.
 */
using System;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Configuration.Caching.ForceCacheRefresh;
using CameraCompanion.Configuration.Caching.Manual;
using CameraCompanion.Metadata.StorageDisruptionEvent;

namespace CameraCompanion.Recordings.Cache
{
    public interface IDeviceRecordingStatusCache : IRecordingCache, IManuallyRefreshedCachePlugin
    {
        Task<CameraRecordingStatus> GetDiskRecordStatusAsync(CameraId cameraId, string diskId);
        /// <summary>
        /// Returns a nullable DateTime, so callers must handle the case where no oldest recording
        /// time is available.
        /// </summary>
        Task<DateTime?> GetOldestRecordingAsync(CameraId cameraId);
        Task UpdateAsync(StorageDisruptionNotification storageDisruptionNotification);
    }
}

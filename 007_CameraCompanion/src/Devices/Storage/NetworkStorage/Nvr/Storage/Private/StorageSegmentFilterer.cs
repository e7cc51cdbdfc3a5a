/*
 * Picks out the storage segments whose quota differs from the target and splits them into two
 * groups that do not overlap. Existing segments already have a non-zero quota, and new segments
 * have a quota of zero. Segments already at the target are in neither group. A volume is judged by
 * the storage limit whose DiskId equals its StorageId, and volumes without such a limit are left
 * out of both groups.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Vapix.Recordings.Storage;
using ByteSizeLib;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Private
{
    internal class StorageSegmentFilterer : IStorageSegmentFilterer
    {
        public IEnumerable<NvrListedNetworkShareInfo> GetExistingNetworkShares(IEnumerable<NvrListedNetworkShareInfo> networkShares, int quotaInMB) =>
            GetExistingNetworkSharesWithWrongQuota(networkShares, quotaInMB);
        public IEnumerable<NvrListedNetworkShareInfo> GetNewNetworkShares(IEnumerable<NvrListedNetworkShareInfo> networkShares, int quotaInMB) =>
            GetNewNetworkSharesWithWrongQuota(networkShares, quotaInMB);
        public IEnumerable<NvrStorageVolumeInfo> GetExistingStorageVolumes(IEnumerable<NvrStorageVolumeInfo> storageVolumes,
            IEnumerable<StorageLimit> storageLimits, int quotaInMB) =>
            GetStorageVolumesThatNeedUpdate(storageVolumes, storageLimits, limit =>
            {
                // For example, a limit of 1.5 MB rounds up to 2, so with a target of 2 it is not
                // updated again.
                var limitInMB = GetLimitInMB(limit);
                var hasSetLimit = limitInMB > 0;
                var quotaNeedsUpdate = limitInMB != quotaInMB;
                return hasSetLimit && quotaNeedsUpdate;
            });
        public IEnumerable<NvrStorageVolumeInfo> GetNewStorageVolumes(IEnumerable<NvrStorageVolumeInfo> storageVolumes,
            IEnumerable<StorageLimit> storageLimits, int quotaInMB) =>
            GetStorageVolumesThatNeedUpdate(storageVolumes, storageLimits, limit =>
            {
                var limitInMB = GetLimitInMB(limit);
                // A target of 0 selects nothing here, since a zero limit already equals it.
                var quotaNotSet = limitInMB == 0;
                var quotaNeedsUpdate = limitInMB != quotaInMB;
                return quotaNotSet && quotaNeedsUpdate;
            });


        /// <summary>
        /// Builds a fully materialised list, unlike the share filters, which are lazy Where queries
        /// evaluated when enumerated.
        /// </summary>
        private static IEnumerable<NvrStorageVolumeInfo> GetStorageVolumesThatNeedUpdate(IEnumerable<NvrStorageVolumeInfo> storageVolumes,
            IEnumerable<StorageLimit> storageLimits, System.Func<StorageLimit, bool> storageVolumeNeedsUpdateFunc)
        {
            var matchingStorageVolumesWithWrongQuota = new List<NvrStorageVolumeInfo>();
            foreach (var volume in storageVolumes)
            {
                // SingleOrDefault throws if more than one limit shares the volume's StorageId.
                var storageLimit = storageLimits.SingleOrDefault(l => l.DiskId == volume.StorageId);
                if (storageLimit is null)
                {
                    continue;
                }
                if (storageVolumeNeedsUpdateFunc(storageLimit))
                {
                    matchingStorageVolumesWithWrongQuota.Add(volume);
                }
            }
            return matchingStorageVolumesWithWrongQuota;
        }
        /// <summary>
        /// Limits are stored in kilobytes, and rounding up to whole MB matches the whole-MB quota
        /// that the service converts to kilobytes when writing.
        /// </summary>
        private static long GetLimitInMB(StorageLimit limit) => (long)System.Math.Ceiling(ByteSize.FromKiloBytes(limit.Size).MegaBytes);
        private static IEnumerable<NvrListedNetworkShareInfo> GetExistingNetworkSharesWithWrongQuota(IEnumerable<NvrListedNetworkShareInfo> networkShares, int quotaInMB) =>
                networkShares.Where(n => n.QuotaSizeMB != quotaInMB && n.QuotaSizeMB != 0);
        private static IEnumerable<NvrListedNetworkShareInfo> GetNewNetworkSharesWithWrongQuota(IEnumerable<NvrListedNetworkShareInfo> networkShares, int quotaInMB) =>
                networkShares.Where(n => n.QuotaSizeMB != quotaInMB && n.QuotaSizeMB == 0);
    }
}

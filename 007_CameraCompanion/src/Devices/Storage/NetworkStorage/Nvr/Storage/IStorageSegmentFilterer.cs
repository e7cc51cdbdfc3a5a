/*
 * Splits NVR network shares and storage volumes into two paired filters. Each pair takes the same
 * input sequence and a quota in megabytes, and returns one subset labelled existing and one
 * labelled new. The volume pair also takes storage limits.
 */
using System.Collections.Generic;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using Telvonex.Vapix.Recordings.Storage;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage
{
    public interface IStorageSegmentFilterer
    {
        IEnumerable<NvrListedNetworkShareInfo> GetExistingNetworkShares(IEnumerable<NvrListedNetworkShareInfo> networkShares,
            int quotaInMB);
        IEnumerable<NvrListedNetworkShareInfo> GetNewNetworkShares(IEnumerable<NvrListedNetworkShareInfo> networkShares,
            int quotaInMB);

        IEnumerable<NvrStorageVolumeInfo> GetExistingStorageVolumes(IEnumerable<NvrStorageVolumeInfo> storageVolumes,
            IEnumerable<StorageLimit> storageLimits, int quotaInMB);
        IEnumerable<NvrStorageVolumeInfo> GetNewStorageVolumes(IEnumerable<NvrStorageVolumeInfo> storageVolumes,
            IEnumerable<StorageLimit> storageLimits, int quotaInMB);
    }
}

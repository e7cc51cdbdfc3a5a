/*
 * Holds a snapshot of one storage disk's state that cannot change after construction. It is built
 * either from a Disk reported by the device or from explicit values. From that state it derives an
 * overall health flag and a StorageStatus category. Subclasses add the disk-type checks and extra
 * data, so a changed disk needs a new instance.
 */
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Disks;
using CameraCompanion.Configuration.ConfigurationTasks;

namespace CameraCompanion.Devices.Storage
{
    internal abstract class StorageBase : IStorage
    {
        protected StorageBase(Disk disk, bool isDatabaseOk)
        {
            Parameter.RequiresNotNull(disk);

            FileSystem = disk.FileSystem;
            FreeSizeInKB = disk.FreeSize;
            // Any status other than NotAvailable counts as connected, even Failed, whereas
            // IsMounted below requires status Ok exactly.
            IsConnected = disk.Status != DiskStatus.NotAvailable;
            IsDatabaseOk = isDatabaseOk;
            IsMounted = disk.Status == DiskStatus.Ok;
            IsStorageFull = disk.IsDiskFull;
            IsStorageLocked = disk.IsDiskLocked;
            IsStorageReadOnly = disk.IsDiskReadOnly;
            IsFailed = disk.Status == DiskStatus.Failed;
            TotalSizeInKB = disk.TotalSize;
            VapixDiskId = disk.Id;
            CleanupMaxAge = disk.CleanupMaxAge;
            StorageStatus = GetStorageStatus(disk);
        }
        
        /// <summary>
        /// Builds a snapshot from explicit values: the file system is fixed to Ext4 and every
        /// health flag is set to healthy. IsStorageLocked is not assigned and keeps its default of
        /// false, so IsOk here depends only on isConnected.
        /// </summary>
        protected StorageBase(long freeSizeInKb, long totalSizeInKb, int cleanupMaxAge, string vapixDiskId, bool isConnected, CameraCompanion.Configuration.ConfigurationTasks.StorageStatus storageStatus)
        {
            FileSystem = Telvonex.Vapix.Disks.DiskFileSystem.Ext4;
            FreeSizeInKB = freeSizeInKb;
            IsConnected = isConnected;
            IsDatabaseOk = true;
            IsMounted = true;
            IsStorageFull = false;
            IsStorageReadOnly = false;
            IsFailed = false;
            TotalSizeInKB = totalSizeInKb;
            VapixDiskId = vapixDiskId;
            CleanupMaxAge = cleanupMaxAge;
            StorageStatus = storageStatus;
        }

        public DiskFileSystem FileSystem { get; }
        public int CleanupMaxAge { get; }

        public string VapixDiskId { get; }

        public long TotalSizeInKB { get; }

        public long FreeSizeInKB { get; }

        public bool IsMounted { get; }

        public bool IsConnected { get; }

        public bool IsStorageFull { get; }

        public bool IsStorageLocked { get; }

        public bool IsStorageReadOnly { get; }

        public bool IsDatabaseOk { get; }

        public bool IsFailed { get; }

        /// <summary>
        /// True only when every individual check passes; for example, a connected, mounted disk
        /// that is full still yields false.
        /// </summary>
        public bool IsOk => IsConnected && IsDatabaseOk && IsMounted && !IsFailed && !IsStorageFull && !IsStorageLocked && !IsStorageReadOnly;

        public StorageStatus StorageStatus { get; }
        
        /// <summary>
        /// A healthy disk (status Ok and not full, locked or read-only) maps to NetworkShare or
        /// SDCard by type, and a healthy disk of neither type also lands on SDCard. Otherwise an SD
        /// card gives SDCardError, a network share NetworkShareError and anything else Unknown. The
        /// database flag plays no part here.
        /// </summary>
        private static StorageStatus GetStorageStatus(Disk disk)
        {
            if (disk.Status == DiskStatus.Ok && !disk.IsDiskFull && !disk.IsDiskLocked && !disk.IsDiskReadOnly)
            {
                return disk.IsNetworkShare ? StorageStatus.NetworkShare : StorageStatus.SDCard;
            }

            if (disk.IsSDCard)
            {
                return StorageStatus.SDCardError;
            }

            return disk.IsNetworkShare ? StorageStatus.NetworkShareError : StorageStatus.Unknown;
        }
    }
}

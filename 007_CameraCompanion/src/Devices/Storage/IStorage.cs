/*
 * Read-only view of one storage: file system, disk id, total and free sizes in kilobytes, mount,
 * full, locked, read-only, database, connection, failure and ok flags, the cleanup max age and an
 * overall StorageStatus.
 */
using Telvonex.Vapix.Disks;
using CameraCompanion.Configuration.ConfigurationTasks;

namespace CameraCompanion.Devices.Storage
{
    public interface IStorage
    {
        DiskFileSystem FileSystem { get; }
        
        string VapixDiskId { get; }
        
        long TotalSizeInKB { get; }
        
        long FreeSizeInKB { get; }
        
        bool IsMounted { get; }
        
        bool IsStorageFull { get; }
        
        bool IsStorageLocked { get; }
        
        bool IsStorageReadOnly { get; }
        
        bool IsDatabaseOk { get; }
        
        bool IsConnected { get; }

        bool IsFailed { get; }
        
        bool IsOk { get; }
        
        int CleanupMaxAge { get; } 

        StorageStatus StorageStatus { get; }
    }
}

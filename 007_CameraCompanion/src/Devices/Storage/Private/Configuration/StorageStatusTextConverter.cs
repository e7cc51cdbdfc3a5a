/*
 * Turns storage state into a localized status text for the storage dialog. One overload works on a
 * disk configuration: it checks the disk status first, then flags in a fixed order. Another
 * dispatches on the storage kind (network share, local device storage or stream storage), checking
 * read-only, locked and full, then that kind's own health checks; any other kind gives an empty
 * string. The first matching check wins, so the order decides which message a user sees when
 * several problems occur at once. A separate helper formats a size in GB, switching to TB above a
 * threshold.
 */
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Disks;
using CameraCompanion.Properties;

namespace CameraCompanion.Devices.Storage.Private.Configuration;

/// <summary>
///     Converts a storages status value into a user friendly textual representation.
/// </summary>
internal static class StorageStatusTextConverter
{
    /// <summary>
    ///     Number that is used to calculcate the size of the storage in TB. GB -> TB.
    /// </summary>
    private const double GigaToTeraDivider = 1000;

    /// <summary>
    ///     If the storage size is bigger than this threshold, it will be converted to TB instead of GB.
    /// </summary>
    private const int TerabyteThreshold = 100;

    /// <summary>
    /// A disk whose status is not Ok gets that status's text. An Ok disk then checks read-only,
    /// locked, full, and a non-Ext4 file system on an SD card. Only after these does the database
    /// flag count: no error gives the Ok text, an error on a non-SD disk gives the database error
    /// text, and on an SD card the failed text.
    /// </summary>
    public static string GetStatusText(StorageConfiguration storageConfiguration)
    {
        Parameter.RequiresNotNull(storageConfiguration);
        Parameter.RequiresNotNull(storageConfiguration.Disk);
        Disk disk = storageConfiguration.Disk;
        if (disk.Status != DiskStatus.Ok)
        {
            return GetDiskStatusText(disk.Status);
        }

        if (disk.IsDiskReadOnly)
        {
            return Resources.StorageDialogViewModel_StatusDiskReadOnly;
        }

        if (disk.IsDiskLocked)
        {
            return Resources.StorageDialogViewModel_StatusDiskLocked;
        }

        if (disk.IsDiskFull)
        {
            return Resources.StorageDialogViewModel_StatusDiskFull;
        }

        if (disk.IsSDCard && disk.FileSystem != DiskFileSystem.Ext4)
        {
            return Resources.StorageDialogViewModel_StatusDiskWrongFileSystem;
        }

        if (!storageConfiguration.HasDatabaseError)
        {
            return Resources.StorageDialogViewModel_DiskStatusOk;
        }

        if (!disk.IsSDCard)
        {
            return Resources.StorageDialogViewModel_StatusDiskDatabaseError;
        }

        return Resources.StorageDialogViewModel_DiskStatusFailed;
    }

    public static string GetStatusText(IStorage storage)
    {
        return storage switch
        {
            NetworkShareStorage networkShare => GetStatusText(networkShare),
            LocalDeviceStorage localStorage => GetStatusText(localStorage),
            StreamStorage streamStorage => GetStatusText(streamStorage),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Sizes up to and including 100 GB stay in GB. Larger ones are divided by 1000 in double
    /// arithmetic, so 250 GB is formatted with 0.25 and 1500 GB with 1.5.
    /// </summary>
    public static string FormatStorageSize(long sizeInGb)
    {
        if (sizeInGb <= TerabyteThreshold)
        {
            return Resources.StorageDialog_StorageSizeGB.FormatUI(sizeInGb);
        }

        return Resources.StorageDialog_StorageSizeTB.FormatUI(sizeInGb / GigaToTeraDivider);
    }

    private static string GetStatusText(NetworkShareStorage storage)
    {
        if (storage.IsStorageReadOnly)
        {
            return Resources.StorageDialogViewModel_StatusDiskReadOnly;
        }

        if (storage.IsStorageLocked)
        {
            return Resources.StorageDialogViewModel_StatusDiskLocked;
        }

        if (storage.IsStorageFull)
        {
            return Resources.StorageDialogViewModel_StatusDiskFull;
        }

        if (!storage.IsDatabaseOk)
        {
            return Resources.StorageDialogViewModel_StatusStorageError;
        }

        return Resources.StorageDialogViewModel_DiskStatusOk;
    }

    private static string GetStatusText(LocalDeviceStorage storage)
    {
        if (storage.IsStorageReadOnly)
        {
            return Resources.StorageDialogViewModel_StatusDiskReadOnly;
        }

        if (storage.IsStorageLocked)
        {
            return Resources.StorageDialogViewModel_StatusDiskLocked;
        }

        if (storage.IsStorageFull)
        {
            return Resources.StorageDialogViewModel_StatusDiskFull;
        }

        // Unlike the disk overload, this requires Ext4 for every local device storage, not only SD
        // cards.
        if (storage.FileSystem != DiskFileSystem.Ext4)
        {
            return Resources.StorageDialogViewModel_StatusDiskWrongFileSystem;
        }

        if (!storage.IsDatabaseOk)
        {
            return Resources.StorageDialogViewModel_StatusStorageError;
        }

        return Resources.StorageDialogViewModel_DiskStatusOk;
    }

    private static string GetStatusText(StreamStorage streamStorage)
    {
        Parameter.RequiresNotNull(streamStorage);

        if (streamStorage.IsStorageReadOnly)
        {
            return Resources.StorageDialogViewModel_StatusDiskReadOnly;
        }

        if (streamStorage.IsStorageLocked)
        {
            return Resources.StorageDialogViewModel_StatusDiskLocked;
        }

        if (streamStorage.IsStorageFull)
        {
            return Resources.StorageDialogViewModel_StatusDiskFull;
        }

        // Stream storage judges its health by IsOk rather than a database flag.
        if (!streamStorage.IsOk)
        {
            return Resources.StorageDialogViewModel_StatusStorageError;
        }

        return Resources.StorageDialogViewModel_DiskStatusOk;
    }

    private static string GetDiskStatusText(DiskStatus status)
    {
        switch (status)
        {
            case DiskStatus.Unknown:
                return Resources.DeviceStatus_CommunicationError;

            // Not reached from GetStatusText, which calls this only for statuses other than Ok.
            case DiskStatus.Ok:
                return Resources.StorageDialogViewModel_DiskStatusOk;

            case DiskStatus.Empty:
                return Resources.StorageDialogViewModel_DiskStatusConnected;

            case DiskStatus.NoSDCard:
                return Resources.StorageDialogViewModel_DiskStatusNoSdCard;

            case DiskStatus.Failed:
                return Resources.StorageDialogViewModel_DiskStatusFailed;

            // Ui doesn't provide any dedicated status for these as it is very unlikely
            // that an end user will even see it
            case DiskStatus.NotAvailable:
            case DiskStatus.CardNotAvailable:
            case DiskStatus.DbFailed:
                return Resources.StorageDialogViewModel_DiskStatusFailed;

            // Any status not listed fails through an assertion exception instead of returning a
            // text.
            default:
                throw Asserter.FailException("Unknown disk connection status: {0}", status);
        }
    }
}

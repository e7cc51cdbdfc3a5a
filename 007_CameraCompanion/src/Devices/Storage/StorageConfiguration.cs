/*
 * Describes a storage choice for configuration in one of three shapes: an SD card disk, a network
 * share disk with its share, or only share details without any disk. The constructor used decides
 * which properties stay null. The derived checks (IsConfigured, Path, encryption and repair
 * eligibility) read those nulls to tell the shapes apart.
 */
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Disks;
using Telvonex.Vapix.Shares;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices.Storage.NetworkStorage;

namespace CameraCompanion.Devices.Storage
{
    public class StorageConfiguration
    {
        public StorageConfiguration(Disk sdDisk, bool hasDatabaseError = false)
        {
            Parameter.RequiresNotNull(sdDisk);
            Parameter.Requires(sdDisk.IsSDCard);

            Disk = sdDisk;
            HasDatabaseError = hasDatabaseError;
        }

        public StorageConfiguration(Disk networkShareDisk, NetworkShare networkShare, bool hasDatabaseError = false)
        {
            Parameter.RequiresNotNull(networkShareDisk);
            Parameter.Requires(networkShareDisk.IsNetworkShare);
            Parameter.RequiresNotNull(networkShare);

            Disk = networkShareDisk;
            NetworkShare = networkShare;
            HasDatabaseError = hasDatabaseError;
        }

        /// <summary>
        /// Disk stays null here, so IsSDCard, IsConfigured, CanBeEncrypted and
        /// CanBeRepairedAutomatically all return false, while IsNetworkShare returns true.
        /// </summary>
        public StorageConfiguration(NetworkShareInfo networkShareInfo)
        {
            Parameter.RequiresNotNull(networkShareInfo);

            NetworkShareInfo = networkShareInfo;
        }

        public Disk Disk { get; }

        public bool HasDatabaseError { get; }

        public NetworkShare NetworkShare { get; }

        public NetworkShareInfo NetworkShareInfo { get; }

        public string DiskId => Disk?.Id;

        /// <summary>
        /// An SD card counts as configured once it is formatted as Ext4; any other shape needs a
        /// disk plus a share that reports IsBound.
        /// </summary>
        public bool IsConfigured
        {
            get
            {
                if (IsSDCard)
                {
                    return DiskId != null && Disk.FileSystem == DiskFileSystem.Ext4;
                }
                return DiskId != null && NetworkShare != null && NetworkShare.IsBound;
            }
        }

        public bool IsNetworkShare => NetworkShare != null || NetworkShareInfo != null;

        public bool IsSDCard => Disk != null && Disk.IsSDCard;

        /// <summary>
        /// Prefers the bound share's path over the share details and returns an empty string when
        /// neither exists, as for an SD card.
        /// </summary>
        public string Path
        {
            get
            {
                if (NetworkShare != null)
                {
                    return NetworkShare.Path;
                }

                if (NetworkShareInfo != null)
                {
                    return NetworkShareInfo.Path;
                }
                return string.Empty;
            }
        }

        public int CleanUpMaxAgeForDisk { get; set; }
        
        /// <summary>
        /// Only a present, unlocked SD card qualifies; a card with status Failed or one that is
        /// read-only still passes this check.
        /// </summary>
        public bool CanBeEncrypted()
        {
            return Disk != null && Disk.IsSDCard && !Disk.IsDiskLocked && Disk.Status != DiskStatus.NotAvailable;
        }

        /// <summary>
        /// Repair is refused when there is no disk, when the disk is locked, read-only or
        /// unavailable, or when it is an SD card that failed while already formatted as Ext4. Every
        /// other disk, including a failed network share or a failed card of another file system, is
        /// considered repairable.
        /// </summary>
        public bool CanBeRepairedAutomatically()
        {
            if (Disk == null ||
                Disk.IsDiskLocked ||
                Disk.IsDiskReadOnly ||
                Disk.Status == DiskStatus.NotAvailable ||
                IsFailedExt4SDCard())
            {
                return false;
            }

            return true;
        }

        private bool IsFailedExt4SDCard()
        {
            return Disk.IsSDCard && Disk.Status == DiskStatus.Failed && Disk.FileSystem == DiskFileSystem.Ext4;
        }
    }
}

/*
 * Decides whether the user should be warned that formatting an SD card will happen, using either
 * the wizard's storage information or a raw disk.
 */
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Disks;

namespace CameraCompanion.Devices.Storage.SDCard
{
    public static class SdCardFormatWarningHelper
    {
        /// <summary>
        /// Used space (total size minus free size) at or below this value counts as an empty card.
        /// </summary>
        private const long EmptySDCardThreshold = 65;

        public static bool ShouldDisplayFormatWarning(IStorageInformation info)
        {
            // Non-SD storage, cards already formatted as Ext4, and read-only cards never warn.
            if (!(info is SdCardStorageInformation wizardDevice) ||
                wizardDevice.SdDisk.FileSystem == DiskFileSystem.Ext4 ||
                wizardDevice.SdDisk.Status == DiskStatus.ReadOnly)
            {
                return false;
            }

            // && binds tighter than ||, so a card warns if its status is neither Active nor
            // Inactive, or if it holds data. For example, an Active card with total 1000 and free
            // 900 has 100 used, which is above 65, so it warns; with free 935 it is empty and does
            // not.
            return wizardDevice.SdDisk.Status != DiskStatus.Active &&
                   wizardDevice.SdDisk.Status != DiskStatus.Inactive ||
                   !IsSdCardEmpty(wizardDevice.SdDisk);
        }

        public static bool ShouldDisplayFormatWarning(Disk sdDisk)
        {
            // Unlike the other overload, this one ignores status and content and warns for any SD
            // card that is not Ext4 and not read-only.
            Parameter.Requires(sdDisk.IsSDCard);

            return sdDisk.FileSystem != DiskFileSystem.Ext4 && sdDisk.Status != DiskStatus.ReadOnly;
        }

        private static bool IsSdCardEmpty(Disk sdDisk)
        {
            return sdDisk.TotalSize - sdDisk.FreeSize <= EmptySDCardThreshold;
        }
    }
}

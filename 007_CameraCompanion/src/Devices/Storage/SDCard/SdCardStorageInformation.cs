/*
 * Presents an SD card disk as usable storage information, taking the disk id from the disk and
 * building display text that includes the card's size when it is known.
 */
using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Disks;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard.ReadyToInstall;

namespace CameraCompanion.Devices.Storage.SDCard
{
    internal class SdCardStorageInformation : UsableStorageInformation
    {
        public SdCardStorageInformation(Disk sdDisk)
        {
            Parameter.RequiresNotNull(sdDisk);
            // The constructor rejects a null disk or a disk that is not an SD card, so SdDisk
            // always holds an SD card.
            Parameter.Requires(sdDisk.IsSDCard);

            SdDisk = sdDisk;
        }

        public Disk SdDisk { get; }

        public override string DiskId { get { return SdDisk.Id; } }

        public override string StoragePresentationText
        {
            get
            {
                // A total size of 0 is treated as unknown, and the text without a size is shown
                // instead.
                if (SdDisk.TotalSize != 0)
                {
                    return string.Format(CultureInfo.CurrentCulture, Resources.ReadyToInstall_StorageSD_With_Size,
                        StorageSizeFormatter.Format(SdDisk.TotalSize));
                }

                return Resources.ReadyToInstall_StorageSD;
            }
        }
    }
}

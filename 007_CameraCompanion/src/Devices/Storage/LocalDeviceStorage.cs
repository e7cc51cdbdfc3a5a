/*
 * Represents storage on an SD card disk, adding only a disk-type precondition and a readable
 * string to the shared storage snapshot.
 */
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Disks;

namespace CameraCompanion.Devices.Storage
{
    internal class LocalDeviceStorage : StorageBase
    {
        public LocalDeviceStorage(Disk disk, bool isDatabaseOk) : base(disk, isDatabaseOk)
        {
            // Construction fails for any disk not flagged as an SD card, so a network share disk
            // cannot be wrapped here.
            Parameter.Requires(disk.IsSDCard);
        }
        
        public override string ToString() => "LocalStorage Disk: " + VapixDiskId;
    }
}

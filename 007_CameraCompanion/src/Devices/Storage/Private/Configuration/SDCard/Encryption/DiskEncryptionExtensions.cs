/*
 * Decides whether a disk may be encrypted: it must be an SD card that is not empty and not locked,
 * while unavailable status is not checked.
 */
extern alias externalTelvonexVapixDisk;
using externalTelvonexVapixDisk::Telvonex.Vapix.Disks;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption;

internal static class DiskEncryptionExtensions
{
    public static bool IsEncryptable(this Disk source)
    {
        return source.IsSDCard && source.Status != DiskStatus.Empty && !source.IsDiskLocked;
    }
}

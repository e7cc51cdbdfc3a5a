/*
 * Decides whether a disk can be assigned as SD card storage: it must be an SD card whose status is
 * neither unavailable nor empty.
 */
extern alias externalTelvonexCore;
using Telvonex.Vapix.Disks;
using externalTelvonexCore::Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard;

internal static class DiskExtensions
{
    public static bool IsAssignableSDCard(this Disk disk)
    {
        Parameter.RequiresNotNull(disk, "disk");
        return disk.IsSDCard && disk.Status != DiskStatus.NotAvailable && disk.Status != DiskStatus.Empty;
    }
}

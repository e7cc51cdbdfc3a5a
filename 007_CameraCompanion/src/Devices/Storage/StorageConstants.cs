/*
 * Shared storage constants: a default of 30 and a maximum of 7000 allowed days, a gigabyte
 * divider, and the HDD and SD disk ids.
 */
namespace CameraCompanion.Devices.Storage
{
    public static class StorageConstants
    {
        public const int DefaultMaxNumberOfDaysAllowedValue = 30;

        public const int MaxNumberOfDaysAllowedValue = 7000;

        public const int GigabyteDivider = 1000000;
        
        public const string DiskIdHddDisk = "HDD_DISK";
        
        public const string DiskIdSdCard = "SD_DISK";
    }

}

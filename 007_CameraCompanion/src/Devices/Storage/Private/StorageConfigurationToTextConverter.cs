/*
 * Turns a storage configuration into its size text for display. It returns an empty string unless
 * the value is a StorageConfiguration whose disk exists and is Available.
 */
using CameraCompanion.Common.UI.Converters;
using CameraCompanion.Devices.Storage.Private.Configuration;

namespace CameraCompanion.Devices.Storage.Private
{
    internal class StorageConfigurationToTextConverter : OneWayValueConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is StorageConfiguration storageConfiguration))
            {
                return string.Empty;
            }

            var disk = storageConfiguration?.Disk;

            if (disk?.Status != Telvonex.Vapix.Disks.DiskStatus.Available)
            {
                return string.Empty;
            }

            // TotalSize is divided by one million before formatting, so a TotalSize of 64000000000
            // is passed on as 64000.
            return StorageStatusTextConverter.FormatStorageSize(disk.TotalSize / 1000000);
        }
    }
}

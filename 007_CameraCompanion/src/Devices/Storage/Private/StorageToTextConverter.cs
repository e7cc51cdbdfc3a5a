/*
 * Builds the status text for a storage from two bound values, the storage first and its
 * configuration second, and picks the rule by the storage's runtime type. The values array must
 * hold at least two entries. Either one may be null or of another type, because both are cast with
 * as.
 */
using CameraCompanion.Common.UI.Converters;
using CameraCompanion.Properties;

namespace CameraCompanion.Devices.Storage.Private
{
    using CameraCompanion.Devices.Storage.Private.Configuration;

    internal class StorageToTextConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var currentStorage = values[0] as IStorage;
            var storageConfiguration = values[1] as StorageConfiguration;

            // Stream storage shows the reinstall text when IsOk is false, and network share
            // storage reads the configuration. Any other type, including null, falls through to
            // the general status text for the storage.
            return currentStorage switch
            {
                StreamStorage streamStorage => GetStreamStorageStatusText(!streamStorage.IsOk, currentStorage),
                NetworkShareStorage _ => GetNetworkShareStatusText(storageConfiguration),
                _ => StorageStatusTextConverter.GetStatusText(currentStorage)
            };
        }

        private static string GetStreamStorageStatusText(bool needToReinstall, IStorage currentStorage)
        {
            return needToReinstall
                ? Resources.StorageDialogViewModel_NeedToReinstall
                : StorageStatusTextConverter.GetStatusText(currentStorage);
        }

        private static string GetNetworkShareStatusText(StorageConfiguration storageConfiguration)
        {
            // A network share with no configuration is reported as disk not available.
            if (storageConfiguration == null)
            {
                return Resources.StorageDialogViewModel_StatusDiskNotAvailable;
            }

            // A configuration with network share info but no disk yet counts as ready to install;
            // any other configuration uses its general status text.
            return storageConfiguration.Disk == null && storageConfiguration.NetworkShareInfo != null
                ? Resources.StorageDialogViewModel_OkToInstall
                : StorageStatusTextConverter.GetStatusText(storageConfiguration);
        }
    }
}

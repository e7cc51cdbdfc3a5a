/*
 * Converts single NvrConfigurationData fields into the strings shown on the recorder sheet.
 * Missing data becomes an empty string, or a generic recorder label for the model, so a failed
 * query leaves a blank cell.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private.NvrSheet
{
    using CameraCompanion.Properties;
    using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
    using System;
    using System.Collections.Immutable;
    using System.Globalization;
    using System.Linq;

    internal static class NvrConfigurationSheetBuilderHelper
    {
        /// <summary>
        /// Whitespace counts as missing, so an empty model name from the basic-info cache is shown
        /// as the generic recorder label.
        /// </summary>
        internal static string GetModelFullName(NvrConfigurationData configurationData)
        {
            return string.IsNullOrWhiteSpace(configurationData.ModelFullName) == false ? configurationData.ModelFullName : Resources.Storage_Recorder;
        }

        internal static string GetDhcpEnabledText(Ipv4Info? ipv4Configuration)
        {
            // There are three outcomes: no IPv4 configuration gives an empty cell, and otherwise
            // the DHCP flag picks the Yes or No text.
            return ipv4Configuration != null ? ipv4Configuration.DhcpEnabled ? Resources.ConfigSheet_Yes : Resources.ConfigSheet_No : string.Empty;
        }

        internal static string GetStorageCapacityText(Devices.Storage.NetworkStorage.Nvr.Info.NvrCapabilitiesInfo? capabilities)
        {
            if (capabilities == null)
            {
                return string.Empty;
            }

            // Capacity is converted from megabytes to terabytes without rounding, unlike the
            // used-storage value below.
            var totalTbCapacity = ByteSizeLib.ByteSize.FromMegaBytes(capabilities.StorageCapacityInMB).TeraBytes;
            return Resources.StorageDialog_StorageSizeTB.FormatUI(totalTbCapacity);
        }

        internal static string GetUsedStorageCapacityText(uint usedStorageCapacityInMb)
        {
            var usedGbCapacity = ByteSizeLib.ByteSize.FromMegaBytes(usedStorageCapacityInMb).GigaBytes;
            // Used space is shown in gigabytes, rounded to one decimal place.
            return Resources.StorageDialog_StorageSizeGB.FormatUI(System.Math.Round(usedGbCapacity, 1));
        }

        internal static string GetNumberOfDevicesText(int numberOfDevices, Devices.Storage.NetworkStorage.Nvr.Info.NvrCapabilitiesInfo? capabilities)
        {
            // -1 marks a failed device count, and that or missing capabilities blanks the whole
            // cell. Otherwise, for example, 3 devices with a maximum of 16 gives "3 / 16".
            var currentNumberOfDevices = numberOfDevices == -1 ? string.Empty : numberOfDevices.ToString(CultureInfo.InvariantCulture);
            var numberOfDevicesSupported = capabilities?.MaxDevices.ToString(CultureInfo.InvariantCulture) ?? string.Empty;

            if (numberOfDevicesSupported.IsEmpty() || currentNumberOfDevices.IsEmpty())
            {
                return string.Empty;
            }

            return FormattableString.Invariant($"{currentNumberOfDevices} / {numberOfDevicesSupported}");
        }

        internal static string GetInstalledApplicationsNvr(NvrConfigurationData nvrConfigurationData)
        {
            // Writes one line per application as name and version; no applications gives an empty
            // string.
            return string.Join(Environment.NewLine, nvrConfigurationData.InstalledApplications.Select(application => string.Format(CultureInfo.InvariantCulture, "{0} {1}", application.NiceName, application.Version)));
        }

        internal static string GetDiskStatusNvr(NvrConfigurationData nvrConfigurationData)
        {
            var diskStatus = nvrConfigurationData.DiskStatus;
            if (diskStatus is null)
            {
                return string.Empty;
            }

            // With health data present, the boolean picks the OK or disk-error text, which is then
            // formatted together with the disk temperature.
            var statusTxt = diskStatus.DiskStatus ? Resources.ConfigSheet_OK : Resources.ConfigSheet_DiskError;
            return string.Format(CultureInfo.InvariantCulture, Resources.ConfigSheet_DiskStatus, statusTxt, diskStatus.Temperature);
        }
    }
}

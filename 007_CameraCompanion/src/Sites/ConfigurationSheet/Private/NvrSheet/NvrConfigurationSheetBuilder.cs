/*
 * Builds the recorder part of a configuration sheet from an NvrConfigurationData that has already
 * been collected. Each raw value is turned into display text by the helper classes, and the
 * results become one ConfigurationGroupData inside a new DeviceSheetData, titled with the recorder
 * label.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private.NvrSheet
{
    using Telvonex.Core.Contracts;

    internal class NvrConfigurationSheetBuilder : INvrConfigurationSheetBuilder
    {
        public DeviceSheetData BuildNvrSheetData(NvrConfigurationData configurationData)
        {
            // Rejects a null argument up front, because every argument built below reads from
            // configurationData.
            Parameter.RequiresNotNull(configurationData);

            // The values are passed in the same order as the row labels in NvrHeaderSheetData,
            // from name down to installed applications. The PoE rows come from
            // PortStatusRowBuilder rather than a text helper.
            return new DeviceSheetData(
                new ConfigurationGroupData(Properties.Resources.ConfigSheet_Recorder,
                    configurationData.Name,
                    NvrConfigurationSheetBuilderHelper.GetModelFullName(configurationData),
                    configurationData.Address,
                    configurationData.Ipv6Address ?? string.Empty,
                    CommonConfigurationSheetBuilderHelper.GetIsIPv6EnabledText(configurationData.Ipv6Status),
                    NvrConfigurationSheetBuilderHelper.GetDhcpEnabledText(configurationData.NvrIpv4Configuration),
                    configurationData.Device.SerialNumber,
                    CommonConfigurationSheetBuilderHelper.GetFirmwareVersionText(configurationData.FirmwareVersion),
                    NvrConfigurationSheetBuilderHelper.GetDiskStatusNvr(configurationData),
                    NvrConfigurationSheetBuilderHelper.GetStorageCapacityText(configurationData.Capabilities),
                    NvrConfigurationSheetBuilderHelper.GetUsedStorageCapacityText(configurationData.UsedStorageCapacity),
                    NvrConfigurationSheetBuilderHelper.GetNumberOfDevicesText(configurationData.NumberOfDevices, configurationData.Capabilities),
                    PortStatusRowBuilder.BuildRows(configurationData),
                    CommonConfigurationSheetBuilderHelper.GetDateTimeText(configurationData.DataRetrievalTimestamp),
                    NvrConfigurationSheetBuilderHelper.GetInstalledApplicationsNvr(configurationData)));
        }
    }
}

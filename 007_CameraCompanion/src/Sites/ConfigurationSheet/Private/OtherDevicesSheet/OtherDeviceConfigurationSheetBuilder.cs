/*
 * Turns one other device's configuration data into a single titled group of cell texts for the
 * configuration sheet. Name, address and serial number go in as they are, while model, connection,
 * IPv6, DHCP, firmware and timestamp are formatted by the common helper.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private.OtherDevicesSheet
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Builds the sheet column of one other device (a speaker and the like).
    /// </summary>
    internal class OtherDeviceConfigurationSheetBuilder : IOtherDeviceConfigurationSheetBuilder
    {
        /// <summary>
        /// Each argument position matches the label at the same position in
        /// OtherDeviceHeaderSheetData.
        /// </summary>
        public DeviceSheetData BuildOtherDeviceSheetData(OtherDeviceConfigurationData configurationData)
        {
            // The argument is checked first, since every value below is read from it.
            Parameter.RequiresNotNull(configurationData);

            // The first argument is the group title, the same resource the header uses. The nine
            // values that follow sit beside the header's nine labels, so reordering or adding one
            // here without changing the header mislabels rows.
            return new DeviceSheetData(
                new ConfigurationGroupData(Properties.Resources.ConfigSheet_OtherDevices,
                    configurationData.Name,
                    CommonConfigurationSheetBuilderHelper.GetModelNameText(configurationData.ModelName),
                    configurationData.Address,
                    CommonConfigurationSheetBuilderHelper.GetConnectionStatusText(configurationData.ConnectionStatus),
                    CommonConfigurationSheetBuilderHelper.GetIsIPv6EnabledText(configurationData.Ipv6Status),
                    CommonConfigurationSheetBuilderHelper.GetIsDhcpEnabledText(configurationData.DhcpEnabled),
                    configurationData.Device.SerialNumber,
                    CommonConfigurationSheetBuilderHelper.GetFirmwareVersionText(configurationData.FirmwareVersion),
                    CommonConfigurationSheetBuilderHelper.GetDateTimeText(configurationData.DataRetrievalTimestamp)));
        }
    }
}

namespace CameraCompanion.Sites.ConfigurationSheet.Private.OtherDevicesSheet
{
    using CameraCompanion.Properties;

    /// <summary>
    /// Header sheet holding only the row labels for the other devices (speakers and the like).
    /// </summary>
    internal class OtherDeviceHeaderSheetData : DeviceSheetData
    {
        public OtherDeviceHeaderSheetData() : base()
        {
            ConfigurationGroups.Add(GetOtherDeviceHeader());
        }

        /// <summary>
        /// Row labels, in the same order as the values passed by
        /// OtherDeviceConfigurationSheetBuilder.BuildOtherDeviceSheetData.
        /// </summary>
        private static ConfigurationGroupData GetOtherDeviceHeader()
        {
            return new ConfigurationGroupData(
                Resources.ConfigSheet_OtherDevices)
            {
                CategoryData =
                {
                    Resources.ConfigSheet_Name,
                    Resources.ConfigSheet_Model,
                    Resources.ConfigSheet_Ipv4Address,
                    Resources.ConfigSheet_ConnectionStatus,
                    Resources.ConfigSheet_IPv6Enabled,
                    Resources.ConfigSheet_DHCP,
                    Resources.ConfigSheet_SerialNumber,
                    Resources.ConfigSheet_Firmware,
                    Resources.ConfigSheet_DateAndTime
                }
            };
        }
    }
}

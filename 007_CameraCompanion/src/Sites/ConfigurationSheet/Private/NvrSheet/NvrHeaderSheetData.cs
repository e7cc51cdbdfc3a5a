/*
 * Supplies the label column of the recorder sheet: a DeviceSheetData whose single group carries
 * the recorder title and one category label per row.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private.NvrSheet
{
    using CameraCompanion.Properties;

    internal class NvrHeaderSheetData : DeviceSheetData
    {
        public NvrHeaderSheetData() : base()
        {
            ConfigurationGroups.Add(GetNvrHeader());
        }

        private static ConfigurationGroupData GetNvrHeader()
        {
            // Keep this list in step with the argument order in NvrConfigurationSheetBuilder: the
            // fifteen labels run from name to applications in the same order as the values there.
            return new ConfigurationGroupData(
                Resources.ConfigSheet_Recorder)
            {
                CategoryData =
                {
                    Resources.ConfigSheet_Name,
                    Resources.ConfigSheet_Model,
                    Resources.ConfigSheet_Ipv4Address,
                    Resources.ConfigSheet_Ipv6Address,
                    Resources.ConfigSheet_IPv6Enabled,
                    Resources.ConfigSheet_DHCP,
                    Resources.ConfigSheet_SerialNumber,
                    Resources.ConfigSheet_Firmware,
                    Resources.ConfigSheet_NvrDiskStatus,
                    Resources.ConfigSheet_StorageCapacity,
                    Resources.ConfigSheet_UsedStorage,
                    Resources.ConfigSheet_NumberOfDevices,
                    Resources.ConfigSheet_PoEConnectedCameras,
                    Resources.ConfigSheet_DateAndTime,
                    Resources.ConfigSheet_Applications
                }
            };
        }
    }
}

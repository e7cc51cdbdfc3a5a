namespace CameraCompanion.Sites.ConfigurationSheet.Private.CameraSheet
{
    using CameraCompanion.Properties;

    /// <summary>
    /// Header sheet holding only the row labels of the camera groups, with no snapshot.
    /// </summary>
    internal class CameraHeaderSheetData : CameraSheetData
    {
        /// <summary>
        /// Groups and labels in the order of CameraConfigurationSheetBuilder: camera, storage,
        /// motion and continuous.
        /// </summary>
        public CameraHeaderSheetData()
            : base(
                null,
                new ConfigurationGroupData(
                    Resources.ConfigSheet_Camera,
                    Resources.ConfigSheet_Name,
                    Resources.ConfigSheet_Ipv4Address,
                    Resources.ConfigSheet_Ipv6Address,
                    Resources.ConfigSheet_ConnectionStatus,
                    Resources.ConfigSheet_IPv6Enabled,
                    Resources.ConfigSheet_DHCP,
                    Resources.ConfigSheet_Model,
                    Resources.ConfigSheet_SerialNumber,
                    Resources.ConfigSheet_Firmware,
                    Resources.ConfigSheet_Audio,
                    Resources.ConfigSheet_DateAndTime,
                    Resources.ConfigSheet_VideoSourceProvider,
                    Resources.ConfigSheet_RecordedVideoProvider),
                new ConfigurationGroupData(
                    Resources.ConfigSheet_Storage,
                    Resources.ConfigSheet_StorageName,
                    Resources.ConfigSheet_StorageType,
                    Resources.ConfigSheet_StorageStatus,
                    Resources.ConfigSheet_KeepFor,
                    Resources.ConfigSheet_Address,
                    Resources.ConfigSheet_StorageCapacity),
                new ConfigurationGroupData(
                    Resources.ConfigSheet_Motion,
                    Resources.ConfigSheet_Detector,
                    Resources.ConfigSheet_Resolution,
                    Resources.ConfigSheet_FrameRate,
                    Resources.ConfigSheet_Schedules),
                new ConfigurationGroupData(
                    Resources.ConfigSheet_Continuous,
                    Resources.ConfigSheet_Resolution,
                    Resources.ConfigSheet_FrameRate,
                    Resources.ConfigSheet_Schedules))
        {
        }
    }
}

namespace CameraCompanion.Devices
{
    using Telvonex.Core.Contracts;
    using Telvonex.Firmware.FirmwareInfo;
    using CameraCompanion.Devices.Private;

    /// <summary>
    /// Container for constant device specific information. E.g.
    /// * Commercial name,
    /// * Number of video outputs etc
    /// * Hardware ID
    /// </summary>
    public class DeviceInfo
    {
        public DeviceInfo(
            string modelName,
            bool isMultiplePortDevice,
            int videoSourceCount,
            string hardwareId,
            Devices.ProductInfo.ProductType productType)
        {
            // Only modelName can't be null because some other commands
            //  might send a string that tells CC what type of device it is communicating with.
            //  hardwareId can be null, because a device might not have it,
            //  so only modelName is required.
            Parameter.RequiresNotNull(modelName);

            this.ModelName = modelName;
            this.IsMultiplePortDevice = isMultiplePortDevice;
            this.VideoSourceCount = videoSourceCount;
            // The hardware ID is resolved from both the model name and the given ID, which may be
            // null, so a device without its own ID still gets one.
            this.HardwareId = new HardwareId(HardwareIdResolver.GetHardwareId(modelName, hardwareId));
            this.ProductType = productType;
        }

        /// <summary>
        /// Private so that the Empty instance is the only way to get a placeholder.
        /// </summary>
        private DeviceInfo()
        {
            this.ModelName = string.Empty;
            this.ProductType = Devices.ProductInfo.ProductType.Camera;
            // The placeholder keeps a fixed non-null hardware ID, so IsEmpty can compare it
            // without null checks.
            this.HardwareId = new HardwareId("NULL");
        }

        public static readonly DeviceInfo Empty = new DeviceInfo();
        /// <summary>
        /// Gets the model name (for example M2026)
        /// </summary>
        public string ModelName { get; }
        public bool IsMultiplePortDevice { get; }
        public int VideoSourceCount { get; }
        public HardwareId HardwareId { get; }
        public Devices.ProductInfo.ProductType ProductType { get; }
        /// <summary>
        /// Compares values rather than references, so any instance with an empty model name and the
        /// placeholder hardware ID counts as empty, not only Empty itself.
        /// </summary>
        public bool IsEmpty =>
            this.ModelName == Empty.ModelName
            && this.HardwareId == Empty.HardwareId;
    }
}

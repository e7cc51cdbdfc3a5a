namespace CameraCompanion.Devices.TimeSettings.Private.Ntp
{
    /// <summary>
    /// The NTP server use read from one device; a device that uses neither the default nor a
    /// custom server counts as not configured.
    /// </summary>
    internal class DeviceNtpConfig
    {
        public DeviceNtpConfig(bool isUsingDefaultNtp, bool isUsingCustomNtp, string customNtpAddress)
        {
            IsUsingDefaultNtp = isUsingDefaultNtp;
            IsUsingCustomNtp = isUsingCustomNtp;
            CustomNtpAddress = customNtpAddress;
        }

        public bool IsUsingDefaultNtp { get; }

        public bool IsUsingCustomNtp { get; }

        public string CustomNtpAddress { get; }

        public bool IsConfigured => IsUsingDefaultNtp || IsUsingCustomNtp;
    }
}

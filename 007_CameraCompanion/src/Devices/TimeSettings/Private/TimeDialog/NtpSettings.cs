/*
 * An immutable snapshot: every value is set once through the constructor and has no setter, so the
 * dialog reads a fixed state.
 */
namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog
{
    /// <summary>
    /// The NTP server use shared by the devices, as the time dialog shows it.
    /// </summary>
    internal class NtpSettings
    {
        /// <summary>
        /// The flags and the address are stored exactly as passed, without being checked against
        /// one another.
        /// </summary>
        public NtpSettings(bool isAllCamerasUsingDefaultNtp, bool isAllCamerasUsingCustomNtp, bool isAllCamerasUsingSameCustomNtp, string customNtpAddress)
        {
            IsAllCamerasUsingDefaultNtp = isAllCamerasUsingDefaultNtp;
            IsAllCamerasUsingCustomNtp = isAllCamerasUsingCustomNtp;
            IsAllCamerasUsingSameCustomNtp = isAllCamerasUsingSameCustomNtp;
            CustomNtpAddress = customNtpAddress;
        }

        public bool IsAllCamerasUsingDefaultNtp { get; }

        public bool IsAllCamerasUsingCustomNtp { get; }

        public bool IsAllCamerasUsingSameCustomNtp { get; }

        /// <summary>
        /// This address is stored with no link to IsAllCamerasUsingSameCustomNtp, so any string,
        /// null included, is kept unchanged.
        /// </summary>
        public string CustomNtpAddress { get; }
    }
}

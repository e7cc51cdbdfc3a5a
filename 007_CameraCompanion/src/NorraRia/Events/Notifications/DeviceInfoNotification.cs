using CameraCompanion.Devices;
using Common;

namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// Notification that device data has been updated, for example firmware version. Contains device info.
    /// </summary>
    public class DeviceInfoNotification
    {
        /// <summary>
        /// Takes the values as given, with no null or format checks.
        /// </summary>
        public DeviceInfoNotification(SerialNumber serialNumber, DeviceId deviceId, string firmwareVersion, string address)
        {
            SerialNumber = serialNumber;
            DeviceId = deviceId;
            FirmwareVersion = firmwareVersion;
            Address = address;
        }

        /// <summary>The updated device's serial number.</summary>
        public SerialNumber SerialNumber { get; }

        /// <summary>The updated device's ID.</summary>
        public DeviceId DeviceId { get; }

        /// <summary>The updated device's firmware version.</summary>
        public string FirmwareVersion { get; }

        /// <summary>The updated device's address.</summary>
        public string Address { get; }

        /// <summary>
        /// The device ID is left out of this text.
        /// </summary>
        public override string ToString() => $"{SerialNumber}, {FirmwareVersion}, {Address}";
    }
}

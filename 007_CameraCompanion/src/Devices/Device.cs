/*
 * Makes a serial number the identity of a device, so equality, hashing and the string form all
 * come from it. Two Device instances with the same serial number are equal and can share
 * dictionary or set entries.
 */
namespace CameraCompanion.Devices
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Utils;
    using Telvonex.Firmware.FirmwareInfo;
    using global::Common;

    /// <summary>
    /// A device is simple a container for a serial number
    /// </summary>
    public class Device : IEquatable<Device>
    {
        public Device(SerialNumber serialNumber)
        {
            // An empty serial number is refused because it cannot identify a device.
            Parameter.Requires(!serialNumber.IsEmpty);
            this.SerialNumber = serialNumber;
        }

        public SerialNumber SerialNumber { get; }

        public static bool operator !=(Device first, Device second)
        {
            return !object.Equals(second, first);
        }

        public static bool operator ==(Device first, Device second)
        {
            // object.Equals returns true for two nulls and false when only one side is null, so
            // Equals(Device) runs only for two non-null devices.
            return object.Equals(first, second);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Device);
        }

        /// <summary>
        /// Hashing the serial number matches Equals, so equal devices always produce equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode() => this.SerialNumber.GetHashCode();

        public override string ToString() => (string)this.SerialNumber;

        public bool Equals(Device other) => this.SerialNumber == other?.SerialNumber;
    }
}

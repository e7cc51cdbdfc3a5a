namespace CameraCompanion.Devices.Name
{
    using global::Common;
    using global::Common.Mediating;

    /// <summary>
    /// Represents a change of a device's name.
    /// </summary>
    /// <seealso cref="Common.Mediating.IMediatorData" />
    public class DeviceNameNotification : IMediatorData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceNameNotification"/> class.
        /// </summary>
        /// <param name="serialNumber">The serial number of the device that changed name.</param>
        /// <param name="name">The new name.</param>
        public DeviceNameNotification(SerialNumber serialNumber, string name)
        {
            // The name must not be null; an empty string is still accepted.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(name);
            SerialNumber = serialNumber;
            Name = name;
        }

        /// <summary>
        /// Gets the serial number of the device that changed name.
        /// </summary>
        public SerialNumber SerialNumber { get; }

        /// <summary>
        /// Gets the new name of the device.
        /// </summary>
        public string Name { get; }
    }
}

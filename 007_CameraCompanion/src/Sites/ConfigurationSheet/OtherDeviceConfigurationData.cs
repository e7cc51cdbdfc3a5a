using System;

using Telvonex.Core.Contracts;

using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.NetworkSettings;

using ConnectionStatus = CameraCompanion.Devices.DeviceConnection.ConnectionStatus;
using NetworkAddress = CameraCompanion.Devices.NetworkSettings.NetworkAddress;

namespace CameraCompanion.Sites.ConfigurationSheet
{
    /// <summary>
    /// The configuration data for a non-camera device.
    /// </summary>
    public sealed class OtherDeviceConfigurationData
    {
        /// <summary>
        /// Only device is required. Every other value is stored unchecked, and the nullable DHCP
        /// flag and timestamp may be null when unknown.
        /// </summary>
        public OtherDeviceConfigurationData(
            Device device,
            ConnectionStatus connectionStatus,
            string name,
            string address,
            NetworkAddress.Ipv6Status ipv6Status,
            bool? dhcpEnabled,
            string modelName,
            string firmwareVersion,
            DateTime? dataRetrievalTimestamp)
        {
            // Throws before any property is assigned, so an instance always has a non-null Device.
            Parameter.RequiresNotNull(device);

            Device = device;
            ConnectionStatus = connectionStatus;
            Name = name;
            Address = address;
            ModelName = modelName;
            FirmwareVersion = firmwareVersion;
            Ipv6Status = ipv6Status;
            DhcpEnabled = dhcpEnabled;
            DataRetrievalTimestamp = dataRetrievalTimestamp;
        }

        /// <summary>
        /// The Device.
        /// </summary>
        public Device Device { get; }

        /// <summary>
        /// The Status of the connection.
        /// </summary>
        public ConnectionStatus ConnectionStatus { get; }

        /// <summary>
        /// The name of the device.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The address of the device.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// The IPv6 status of the device.
        /// </summary>
        public NetworkAddress.Ipv6Status Ipv6Status { get; }

        /// <summary>
        /// Whether or not DHCP is enabled.
        /// </summary>
        public bool? DhcpEnabled { get; }

        /// <summary>
        /// The model name of the device.
        /// </summary>
        public string ModelName { get; }

        /// <summary>
        /// The firmware version of the device.
        /// </summary>
        public string FirmwareVersion { get; }

        /// <summary>
        /// The <see cref="DateTime"/> from when the data in this configuration sheet was retrieved from the device.
        /// </summary>
        public DateTime? DataRetrievalTimestamp { get; }
    }
}

using System;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// A device as its UPnP description document describes it, with the address the description
    /// was downloaded from.
    /// </summary>
    internal sealed class DiscoveredSsdpDevice
    {
        public DiscoveredSsdpDevice(
            string uniqueDeviceName,
            string name,
            string serialNumber,
            string address,
            string serviceType,
            Uri deviceDescriptionAddress)
        {
            UniqueDeviceName = uniqueDeviceName;
            Name = name;
            SerialNumber = serialNumber;
            Address = address;
            ServiceType = serviceType;
            DeviceDescriptionAddress = deviceDescriptionAddress;
        }

        /// <summary>
        /// The UDN of the description, compared with the id in the announcement's USN.
        /// </summary>
        public string UniqueDeviceName { get; }

        public string Name { get; }

        public string SerialNumber { get; }

        /// <summary>
        /// The presentation address the device gives; may be missing or relative.
        /// </summary>
        public string Address { get; }

        public string ServiceType { get; }

        public Uri DeviceDescriptionAddress { get; }
    }
}

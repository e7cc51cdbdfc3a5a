/*
 * Immutable record of one discovered device: identifier, IPv4 address, port, name, device type and
 * an optional IPv6 address, all fixed when it is constructed.
 */
namespace CameraCompanion.SetupWizard.Discovery
{
    using System;

    using Telvonex.Core.Contracts;

    /// <summary>
    /// Describes a device that has been discovered, identifying an ip address and port.
    /// </summary>
    public class DiscoveredDevice
    {
        public DiscoveredDevice(
            string identifier,
            string ipv4Address,
            uint port,
            string name,
            DeviceType deviceType, 
            string ipv6Address = null)
        {
            // Identifier, IPv4 address and name must not be null; the IPv6 address may be null and
            // the port is not checked.
            identifier.RequiresNotNull();
            ipv4Address.RequiresNotNull();
            name.RequiresNotNull();

            // The identifier is stored upper-cased with the invariant culture, so "ab12cd" and
            // "AB12CD" become the same identifier.
            this.Identifier = identifier.ToUpperInvariant();
            this.Ipv4Address = ipv4Address;
            this.Port = port;
            this.Name = name;
            this.DeviceType = deviceType;
            this.Ipv6Address = ipv6Address;
        }

        public string Identifier { get; }

        public string Ipv4Address { get; }

        public uint Port { get; }

        public string Name { get; }

        public DeviceType DeviceType { get; }

        public string Ipv6Address { get; }

        /// <summary>
        /// Port and name are left out of the text, and a null IPv6 address prints as empty.
        /// </summary>
        public override string ToString()
        {
            return FormattableString.Invariant(
                $"{this.Identifier} IPv4-address: {this.Ipv4Address} IPv6-address: {this.Ipv6Address} Type: {this.DeviceType}");
        }
    }
}

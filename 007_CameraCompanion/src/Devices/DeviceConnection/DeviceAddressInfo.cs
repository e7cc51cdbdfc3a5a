/*
 * Ties a device's serial number to the address, port and scheme it is reached at, with value
 * equality over all four fields. With produces copies that keep the serial number.
 * ToConnectionInfo drops the serial number and gives the endpoint-only ConnectionInfo.
 */
using System;
using NorraRia.Common;
using CameraCompanion.Common.Constants;
using Telvonex.Core;
using Common;

namespace CameraCompanion.Devices.DeviceConnection
{
    public class DeviceAddressInfo : IEquatable<DeviceAddressInfo>
    {
        /// <summary>
        /// Nothing is checked here. A null address or a port above 65535 meets ConnectionInfo's
        /// checks only when ToConnectionInfo passes it to that constructor.
        /// </summary>
        public DeviceAddressInfo(SerialNumber serialNumber, uint port, ProtocolScheme protocolScheme, string address)
        {
            SerialNumber = serialNumber;
            Port = port;
            ProtocolScheme = protocolScheme;
            Address = address;
        }

        public SerialNumber SerialNumber { get; }

        public string Address { get; }

        public uint Port { get; }

        public ProtocolScheme ProtocolScheme { get; }

        public bool Equals(DeviceAddressInfo other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Unlike ConnectionInfo, equality includes the serial number, so two devices at the
            // same endpoint are not equal.
            return string.Equals(Address, other.Address) && Port == other.Port && ProtocolScheme == other.ProtocolScheme && SerialNumber == other.SerialNumber;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((DeviceAddressInfo) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (Address != null ? Address.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int) Port;
                hashCode = (hashCode * 397) ^ (int) ProtocolScheme;
                hashCode = (hashCode * 397) ^ SerialNumber.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            // The scheme is left out of the text, so instances that differ only in scheme print
            // the same.
            return "{0}, {1}:{2}".FormatInvariant(SerialNumber, Address, Port);
        }

        public DeviceAddressInfo With(
            With<uint> port = default,
            With<ProtocolScheme> scheme = default, 
            With<string> ipv4Address = default)
        {
            // The serial number is always carried over; only the endpoint fields can change.
            return new DeviceAddressInfo(
                SerialNumber,
                port.Or(Port),
                scheme.Or(ProtocolScheme),
                ipv4Address.Or(Address));
        }

        public ConnectionInfo ToConnectionInfo()
        {
            // The argument order differs from this class's constructor: port and scheme come
            // first, address last.
            return new ConnectionInfo(Port, ProtocolScheme, Address);
        }
    }
}

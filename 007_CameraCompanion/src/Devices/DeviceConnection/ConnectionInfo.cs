/*
 * Describes how to reach a device endpoint as an address, a port and a scheme. It builds URLs from
 * these values and gives value equality over all three. The constructor checks its inputs, and
 * GetUrl turns the values into a Uri. ToString reuses GetUrl, and With copies the instance with
 * chosen fields replaced, going through the same constructor.
 */
using System;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CameraCompanion.Common.Constants;

namespace CameraCompanion.Devices.DeviceConnection
{
    public class ConnectionInfo : IEquatable<ConnectionInfo>
    {
        protected const string DefaultAddress = "127.0.0.1";

        public ConnectionInfo(uint port, ProtocolScheme protocolScheme, string address = DefaultAddress)
        {
            // Ports above 65535 (0xffff) are refused, while port 0 passes this check.
            Parameter.Requires(port <= 0xffff);
            Parameter.RequiresNotNull(address);

            Port = port;
            Address = address;
            ProtocolScheme = protocolScheme;
        }

        public string Address { get; }

        public uint Port { get; }
        
        public ProtocolScheme ProtocolScheme { get; }

        /// <summary>
        /// Only Https gives an https URL; every other scheme value gives http. A path that begins
        /// with # is the URL's fragment (#view), any other is its path.
        /// </summary>
        public Uri GetUrl(string path = "")
        {
            var builder = new UriBuilder
            {
                Port = (int) Port,
                Host = Address,
                Scheme = (ProtocolScheme == ProtocolScheme.Https) ? Uri.UriSchemeHttps : Uri.UriSchemeHttp,
                Path = path.StartsWith('#') ? string.Empty : path,
                Fragment = path.StartsWith('#') ? path : string.Empty
            };
            return builder.Uri;
        }

        public bool Equals(ConnectionInfo other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Address is compared ordinally and case-sensitively, so "LOCALHOST" and "localhost"
            // count as different endpoints.
            return string.Equals(Address, other.Address) && Port == other.Port && ProtocolScheme == other.ProtocolScheme;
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

            // The runtime types must match exactly, so through this overload an instance of a
            // derived class never equals a base instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ConnectionInfo) obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, so equal instances hash alike.
            // Unchecked lets the multiplications wrap instead of throwing.
            unchecked
            {
                var hashCode = (Address != null ? Address.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int) Port;
                hashCode = (hashCode * 397) ^ (int) ProtocolScheme;
                return hashCode;
            }
        }

        public override string ToString()
        {
            try
            {
                return GetUrl("").ToString();

            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // If the Uri cannot be built from the stored values, an empty string is returned
                // instead of the exception, as long as IsNotFatal accepts that exception.
                return string.Empty;
            }
        }

        public ConnectionInfo With(
            With<uint> port = default,
            With<ProtocolScheme> scheme = default, 
            With<string> address = default)
        {
            // Each argument left at default keeps the current value through Or. The copy goes
            // through the constructor again, so the port check also applies to it.
            return new ConnectionInfo(
                port.Or(Port),
                scheme.Or(ProtocolScheme),
                address.Or(Address));
        }
    }
}

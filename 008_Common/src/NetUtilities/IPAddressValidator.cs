namespace Common.NetUtilities
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Net;
    using global::System.Net.Sockets;
    using global::System.Text.RegularExpressions;

    /// <summary>
    /// This class will validate IPv4 addresses regardless of network mask
    /// See http://www.unix-manuals.com/refs/rfc/rfc6890.html
    /// </summary>
    public static class IPAddressValidator
    {
        /// <summary>
        /// IPv4 and any family other than IPv6 pass through. The filter is lazy and runs when the
        /// result is enumerated.
        /// </summary>
        public static IEnumerable<IPAddress> FilterOutIPv6(IEnumerable<IPAddress> addresses)
        {
            if (addresses == null)
            {
                throw new ArgumentNullException(nameof(addresses));
            }

            return addresses.Where(address => address.AddressFamily != AddressFamily.InterNetworkV6);
        }

        /// <summary>
        /// This function checks if the ip address is valid ipv4
        /// </summary>
        public static bool IsValidIPAddress(string ipAddress)
        {
            return IsValidIPAddress(ipAddress, subnetMask: null);
        }

        /// <summary>
        /// This function checks if the ip address is valid ipv4
        /// </summary>
        public static bool IsValidIPAddress(IPAddress ipAddress)
        {
            return IsValidIPAddress(
                ipAddress,
                subnetMask: null);
        }

        /// <summary>
        /// This function checks if the ip address is valid ipv4 with respect to the subnet mask
        /// </summary>
        public static bool IsValidIPAddress(string ipAddress, string subnetMask)
        {
            // The string overloads apply the strict dotted-quad regex, while the IPAddress
            // overloads skip it.
            if (!TryParseIPString(ipAddress, out var attemptedAddress))
            {
                return false;
            }

            if (subnetMask != null)
            {
                if (!IPAddress.TryParse(subnetMask, out var parsedSubnetMask))
                {
                    return false;
                }

                return IsValidIPAddress(attemptedAddress, parsedSubnetMask);
            }

            return IsValidIPAddress(attemptedAddress, subnetMask: null);
        }

        /// <summary>
        /// This function checks if the ip address is valid ipv4 with respect to the subnet mask
        /// </summary>
        public static bool IsValidIPAddress(IPAddress ipAddress, IPAddress subnetMask)
        {
            if (ipAddress.Equals(IPAddress.Any) || ipAddress.Equals(IPAddress.Broadcast))
            {
                return false;
            }

            if (subnetMask != null)
            {
                var mask = BitConverter.ToUInt32(subnetMask.GetAddressBytes(), 0);
                var address = BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0);

                return (address & mask) != address && (address | ~mask) != address;
            }

            return true;
        }

        /// <summary>
        /// This function checks if the ip address is valid ipv4 subnet mask
        /// </summary>
        public static bool IsValidSubnetMask(string subnetMask)
        {
            if (!IsValidIPAddress(subnetMask))
            {
                return false;
            }

            return IPAddress.TryParse(subnetMask, out var parsedSubnetMask) && IsValidSubnetMask(parsedSubnetMask);
        }

        /// <summary>
        /// This function checks if the ip address is valid ipv4 subnet mask
        /// </summary>
        public static bool IsValidSubnetMask(IPAddress subnetMask)
        {
            if (!IsValidIPAddress(subnetMask))
            {
                return false;
            }

            var addressBytes = subnetMask.GetAddressBytes();
            // BitArray index 7 is the most significant bit of the first byte. A mask whose first
            // bit is clear, such as 0.x.x.x, is rejected.
            var ipAddress = new BitArray(new byte[] { addressBytes[0] });
            if ((addressBytes.Length * 8 != 32) || !ipAddress[7])
            {
                return false;
            }

            var masksEnded = true;
            foreach (var addressByte in addressBytes)
            {
                ipAddress = new BitArray(new byte[] { addressByte });
                for (var j = 7; j >= 0; j--)
                {
                    if (ipAddress[j] && !masksEnded)
                    {
                        return false;
                    }

                    if (!ipAddress[j])
                    {
                        masksEnded = false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This function checks if the ip address is in the same subnet
        /// </summary>
        public static bool IsInSameSubnet(string address1, string address2, string subnetMask)
        {
            if (!IPAddress.TryParse(address1, out var parsedAddress1) ||
                !IPAddress.TryParse(address2, out var parsedAddress2) ||
                !IPAddress.TryParse(subnetMask, out var parsedSubnetMask))
            {
                return false;
            }

            return IsInSameSubnet(parsedAddress1, parsedAddress2, parsedSubnetMask);
        }

        /// <summary>
        /// This function checks if the ip address is in the same subnet
        /// </summary>
        public static bool IsInSameSubnet(IPAddress address1, IPAddress address2, IPAddress subnetMask)
        {
            var network1 = GetNetwork(address1, subnetMask);
            var network2 = GetNetwork(address2, subnetMask);

            return network1.Equals(network2);
        }

        private static bool TryParseIPString(string ipString, out IPAddress address)
        {
            address = null;
            if (string.IsNullOrEmpty(ipString))
            {
                return false;
            }

            var r = new Regex(@"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");
            return r.IsMatch(ipString) && IPAddress.TryParse(ipString, out address);
        }

        private static IPAddress GetNetwork(IPAddress address, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            if (ipAdressBytes.Length != subnetMaskBytes.Length)
            {
                throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
            }

            byte[] broadcastAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] & subnetMaskBytes[i]);
            }

            return new IPAddress(broadcastAddress);
        }
    }
}

/*
 * Inspects the machine's network interfaces in two ways. One collects IPv4 DNS server addresses
 * from interfaces that hold an IPv4 address in the same subnet as a given device, and keeps each
 * address once. The other picks one IPv4 address per usable interface, preferring an address
 * outside 169.254., and logs what each interface carries. Both read
 * NetworkInterface.GetAllNetworkInterfaces again on every call, so the results follow the current
 * adapter state.
 */
namespace Common.Net
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Net;
    using global::System.Net.NetworkInformation;
    using global::System.Net.Sockets;
    using Telvonex.Core.Logging;
    using NetUtilities;

    public class NetworkHelper : INetworkHelper
    {
        public IList<string> GetDnsAddressesOnSameSubnetFromComputer(string deviceIpAddress, string subnetMask)
        {
            IList<string> serverAddresses = new List<string>();
            foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                var ipInterface = networkInterface.GetIPProperties();
                var dnsAddressCollection = ipInterface.DnsAddresses;

                // DNS servers are taken only from interfaces that pass the subnet check, so an
                // adapter on an unrelated network contributes nothing.
                if (IsSameSubnet(ipInterface, deviceIpAddress, subnetMask))
                {
                    foreach (var serverAddress in dnsAddressCollection)
                    {
                        if (serverAddress.AddressFamily != AddressFamily.InterNetwork ||
                            !serverAddresses.All(address => (address != serverAddress.ToString())) ||
                            serverAddress.Equals(IPAddress.Any))
                        {
                            continue;
                        }

                        Log.Info("Found viable DNS address on computer: " + serverAddress);
                        serverAddresses.Add(serverAddress.ToString());
                    }
                }
            }

            return serverAddresses;
        }

        public IEnumerable<IPAddress> GetInterfaceAddresses()
        {
            IList<IPAddress> candidates = new List<IPAddress>();

            foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces().Where(IsValidNetworkInterface))
            {
                var unicastIpAddressInformationCollection = networkInterface.GetIPProperties().UnicastAddresses;
                if (unicastIpAddressInformationCollection.Any())
                {
                    var addresses = unicastIpAddressInformationCollection
                        .Select(u => u.Address.ToString())
                        .DefaultIfEmpty("No addresses found")
                        .Aggregate((first, second) => first + ", " + second);

                    Log.Info("Found addresses: {0} on {1}", addresses, networkInterface.Name);

                    var interfaceAddress = GetInterfaceAddress(unicastIpAddressInformationCollection);
                    // An interface with only IPv6 addresses yields null here; it is logged but not
                    // registered.
                    if (interfaceAddress != null)
                    {
                        Log.Info("Interface registered: {0}", interfaceAddress.Address);
                        candidates.Add(interfaceAddress.Address);
                    }
                }
                else
                {
                    Log.Info("No addresses found on interface: {0}", networkInterface.Name);
                }
            }

            return candidates;
        }

        /// <summary>
        /// Returns true at the first non-loopback IPv4 address on the interface that
        /// IPAddressValidator places in the device's subnet. An interface without IPv4 addresses
        /// returns false.
        /// </summary>
        private static bool IsSameSubnet(IPInterfaceProperties ipInterface, string ipAddress, string subnet)
        {
            foreach (var unicastIpAddressInformation in ipInterface.UnicastAddresses)
            {
                if (unicastIpAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork &&
                    !IPAddress.IsLoopback(unicastIpAddressInformation.Address) &&
                    IPAddressValidator.IsInSameSubnet(unicastIpAddressInformation.Address.ToString(), ipAddress, subnet))
                {
                    return true;
                }
            }

            return false;
        }

        private static UnicastIPAddressInformation GetInterfaceAddress(UnicastIPAddressInformationCollection unicastAddresses)
        {
            var firstAddress = unicastAddresses.FirstOrDefault(
                a => a.Address.AddressFamily == AddressFamily.InterNetwork &&
                     !LinkLocalIdentifier.IsAddressLinkLocal(a.Address.ToString()));

            if (firstAddress == null)
            {
                firstAddress = unicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
            }

            return firstAddress;
        }

        /// <summary>
        /// An interface counts only when it is up, is not receive-only, and is neither loopback nor
        /// tunnel.
        /// </summary>
        private static bool IsValidNetworkInterface(NetworkInterface networkInterface)
        {
            return !networkInterface.IsReceiveOnly
                   && networkInterface.OperationalStatus == OperationalStatus.Up
                   && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback
                   && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Tunnel;
        }
    }
}

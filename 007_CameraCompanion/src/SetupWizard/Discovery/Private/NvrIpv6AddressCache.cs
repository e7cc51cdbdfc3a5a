/*
 * Looks up a device's IPv6 address by its IPv4 address, using entries filled from discovered
 * devices that report both addresses.
 */
namespace CameraCompanion.SetupWizard.Discovery.Private
{
    using System.Threading.Tasks;

    using Telvonex.Core.DependencyInjection;

    using global::Common;

    [SingleInstance]
    internal class NvrIpv6AddressCache : NvrAddressCacheBase, INvrIpv6AddressCache
    {
        /// <summary>
        /// The IPv4 address is cast to SerialNumber and used as the lookup key.
        /// </summary>
        public Task<string> GetIpv6AddressAsync(string ipv4Address)
        {
            return this.GetAddressAsync((SerialNumber)ipv4Address);
        }

        protected override string GetKey(DiscoveredDevice device)
        {
            return device.Ipv4Address;
        }

        protected override string GetValue(DiscoveredDevice device)
        {
            return device.Ipv6Address;
        }
    }
}

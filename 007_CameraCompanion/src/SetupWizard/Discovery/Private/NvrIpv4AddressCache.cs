/*
 * Looks up a device's IPv4 address by its IPv6 address, using entries filled from discovered
 * devices that report both addresses.
 */
namespace CameraCompanion.SetupWizard.Discovery.Private
{
    using System.Threading.Tasks;

    using Telvonex.Core.DependencyInjection;

    using global::Common;

    [SingleInstance]
    internal class NvrIpv4AddressCache : NvrAddressCacheBase, INvrIpv4AddressCache
    {
        /// <summary>
        /// The IPv6 address is cast to SerialNumber and used as the lookup key.
        /// </summary>
        public Task<string> GetIpv4AddressAsync(string ipv6Address)
        {
            return this.GetAddressAsync((SerialNumber)ipv6Address);
        }

        protected override string GetKey(DiscoveredDevice device)
        {
            return device.Ipv6Address;
        }

        protected override string GetValue(DiscoveredDevice device)
        {
            return device.Ipv4Address;
        }
    }
}

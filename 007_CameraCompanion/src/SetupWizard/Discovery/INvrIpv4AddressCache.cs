using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Discovery
{
    /// <summary>
    /// Looks up an IPv4 address from an IPv6 address and returns null on a miss.
    /// </summary>
    public interface INvrIpv4AddressCache : INvrAddressCacheBase
    {
        /// <summary>
        /// Retrieves the IPv4 address of the NVR device based on the given IPv6 address.
        /// </summary>
        /// <param name="ipv6Address">The NVR devices IPv6 address.</param>
        /// <returns>The devies IPv4 address as a string, or null if not found.</returns>
        Task<string> GetIpv4AddressAsync(string ipv6Address);
    }
}

using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Discovery
{
    /// <summary>
    /// Looks up an IPv6 address from an IPv4 address and returns null on a miss.
    /// </summary>
    public interface INvrIpv6AddressCache : INvrAddressCacheBase
    {
        /// <summary>
        /// Retrieves the IPv6 address of the NVR device based on the given IPv4 address.
        /// </summary>
        /// <param name="ipv4Address">The NVR devices IPv4 address.</param>
        /// <returns>The devies IPv6 address as a string, or null if not found.</returns>
        Task<string> GetIpv6AddressAsync(string ipv4Address);
    }
}

/*
 * Tries to find the IPv6 address for an IPv4 address and the reverse, as cancellable string
 * lookups.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr
{
    internal interface INvrIpv6InstallationService
    {
        Task<string> TryGetIpv6AddressAsync(string ipv4Address, CancellationToken ct);

        Task<string> TryGetIpv4AddressAsync(string ipv6Address, CancellationToken ct);
    }
}

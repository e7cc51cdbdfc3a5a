/*
 * Wraps the client calls for a device's DNS settings. Reads return DnsConfiguration, while writes
 * take the separate SetDnsConfiguration type. Both calls are cancellable.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Nvr.Dns;

namespace CameraCompanion.Devices.NetworkSettings.Dns.Private.Wrappers
{
    internal interface INvrDnsClientWrapper
    {
        Task<DnsConfiguration> GetDnsConfigurationAsync(Device device, CancellationToken ct);
        
        Task SetDnsConfigurationAsync(Device device, SetDnsConfiguration configuration, CancellationToken ct);
    }
}

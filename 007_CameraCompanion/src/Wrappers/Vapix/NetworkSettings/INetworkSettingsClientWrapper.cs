/*
 * Declares asynchronous access to a device's network settings. A single call reads the whole
 * NetworkInfoDto. Resolver settings and IPv6 settings are written separately, and each write takes
 * its own parameters object rather than the DTO that the read returns.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.NetworkSettings.Parameters;
using Telvonex.Vapix.NetworkSettings.Responses;

namespace CameraCompanion.Wrappers.Vapix.NetworkSettings
{
    public interface INetworkSettingsClientWrapper
    {
        /// <summary> Gets NetworkInfo</summary>
        Task<NetworkInfoDto> GetNetworkInfoAsync(Device device, CancellationToken ct);

        /// <summary> Sets ResolverConfiguration</summary>
        Task SetResolverConfigurationAsync(Device device, SetResolverConfigurationParameters parameters, CancellationToken ct);

        /// <summary> Sets IPv6Configuration</summary>
        Task SetIPv6ConfigurationAsync(Device device, SetIPv6AddressConfigurationParameters parameters,
            CancellationToken ct);
    }
}

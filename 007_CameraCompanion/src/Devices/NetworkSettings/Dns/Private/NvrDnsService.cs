/*
 * Reads and writes a device's two DNS name servers and picks the route on each call. When the
 * device reports the "network-settings" API, reads go through the network settings client;
 * otherwise they go through the NVR DNS client. A write sends the list through the resolver
 * configuration when that API exists, and always sends the same servers through the NVR DNS client
 * as well. Servers travel as NameServers, where blank entries count as absent.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.NetworkSettings.Dns.Private.Wrappers;
using CameraCompanion.Devices.Api;
using CameraCompanion.Wrappers.Vapix.NetworkSettings;
using Telvonex.Vapix.Nvr.Dns;
using Telvonex.Vapix.NetworkSettings.Parameters;

namespace CameraCompanion.Devices.NetworkSettings.Dns.Private
{
    internal class NvrDnsService : INvrDnsService
    {
        private readonly INvrDnsClientWrapper nvrDnsClientWrapper;
        private readonly INetworkSettingsClientWrapper networkSettingsClientWrapper;
        private readonly IApiService apiService;
        
        public NvrDnsService(
            INvrDnsClientWrapper nvrDnsClientWrapper,
            INetworkSettingsClientWrapper networkSettingsClientWrapper,
            IApiService apiService)
        {
            this.nvrDnsClientWrapper = nvrDnsClientWrapper;
            this.networkSettingsClientWrapper = networkSettingsClientWrapper;
            this.apiService = apiService;
        }

        public async Task<NameServers> GetDnsNameServersAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            if (await apiService.IsApiAvailableAsync(device, "network-settings", ct).ConfigureAwait(false))
            {
                var information = await networkSettingsClientWrapper.GetNetworkInfoAsync(device, ct);

                // The reported name servers are preferred. The static name servers are used only
                // when that collection is empty, and each one is turned into a string with
                // ToString.
                if (information.System.Resolver.NameServers.Any())
                {
                    // Only the first two entries are kept. ElementAtOrDefault yields null past the
                    // end, so a single reported server gives a NameServers with no secondary.
                    return new NameServers(
                        information.System.Resolver.NameServers.ElementAtOrDefault(0),
                        information.System.Resolver.NameServers.ElementAtOrDefault(1));
                }
                else
                {
                    var staticServers = information
                        .System.Resolver.StaticNameServers
                        .Select(o => o.ToString()).ToList();

                    return new NameServers(
                        staticServers.ElementAtOrDefault(0),
                        staticServers.ElementAtOrDefault(1));
                }                
            }

            // Reached only when the network-settings API is not available.
            var configuration = await nvrDnsClientWrapper.GetDnsConfigurationAsync(device, ct);
            return new NameServers(configuration.FirstServerAddress, configuration.SecondServerAddress);
        }

        public async Task SetDnsConfigurationAsync(Device device, NameServers configuration, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(configuration);

            if (await apiService.IsApiAvailableAsync(device, "network-settings", ct))
            {
                // CreateNameServerList drops blank entries, so the resolver receives zero, one or
                // two servers. The other three parameters are passed as null.
                var nameServers = configuration.CreateNameServerList().ToList<string>();
                var parameters = new SetResolverConfigurationParameters(null, nameServers, null, null);
                await networkSettingsClientWrapper.SetResolverConfigurationAsync(device, parameters, ct);
            }

            // Runs whether or not the resolver update above ran. A blank primary or secondary is
            // sent as null, not as the blank string.
            var dnsConfiguration = new SetDnsConfiguration(null,
                    configuration.TryGetPrimary(out var primary) ? primary : null,
                    configuration.TryGetSecondary(out var secondary) ? secondary : null);
            await nvrDnsClientWrapper.SetDnsConfigurationAsync(device, dnsConfiguration, ct);
        }
    }
}

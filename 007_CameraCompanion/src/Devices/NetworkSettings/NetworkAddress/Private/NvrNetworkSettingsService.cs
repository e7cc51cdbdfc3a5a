/*
 * Reads and enables NVR IPv6 settings and reads the IPv4 configuration, choosing per call between
 * two sources. If apiService reports the network-settings API at version 1.6 or later, results
 * come from the network info returned by networkSettingsClientWrapper. Otherwise the call goes to
 * the NVR IPv6 or IPv4 client wrapper. The network-settings path derives IPv4 and IPv6 data from a
 * bridge device in that network info. No state is kept between calls apart from the injected
 * wrappers and the API service.
 */
using Telvonex.Core.Text;
using Telvonex.Vapix;
using Telvonex.Vapix.Nvr.Ipv4;
using Telvonex.Vapix.NetworkSettings.Parameters;
using Telvonex.Vapix.NetworkSettings.Responses;
using Telvonex.Vapix.NetworkSettings.Types;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress.Private.Wrappers;
using CameraCompanion.Wrappers.Vapix.NetworkSettings;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Telvonex.Core.Contracts.Parameter;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress.Private
{
    internal class NvrNetworkSettingsService : INvrNetworkSettingsService
    {
        /// <summary>
        /// The same name picks the bridge when IPv6 is read and is the interface target when IPv6
        /// is set, so changing it affects both paths.
        /// </summary>
        private const string BridgeId = "br0";
        private const string NetworkSettingsReadApi = "network-settings";
        private static readonly Version MinNetworkSettingsVersion = new Version(1, 6);

        private readonly INvrIpv6ClientWrapper nvrIpv6ClientWrapper;
        private readonly INvrIpv4ClientWrapper nvrIpv4ClientWrapper;
        private readonly INetworkSettingsClientWrapper networkSettingsClientWrapper;
        private readonly IApiService apiService;

        public NvrNetworkSettingsService(
            INvrIpv6ClientWrapper nvrIpv6ClientWrapper,
            INvrIpv4ClientWrapper nvrIpv4ClientWrapper,
            INetworkSettingsClientWrapper networkSettingsClientWrapper,
            IApiService apiService)
        {
            this.nvrIpv6ClientWrapper = nvrIpv6ClientWrapper;
            this.nvrIpv4ClientWrapper = nvrIpv4ClientWrapper;
            this.networkSettingsClientWrapper = networkSettingsClientWrapper;
            this.apiService = apiService;
        }

        public async Task<Ipv6Info> GetIpv6InfoAsync(Device device, CancellationToken ct)
        {
            // The API check is repeated on every call; this class does not store its result.
            if (await apiService.IsApiAvailableAsync(device, NetworkSettingsReadApi, ct, MinNetworkSettingsVersion).ConfigureAwait(false))
            {
                Debug($"Using NetworkSettingsClientWrapper to get the IPv6 info for device {device}.");
                var networkInfo = await networkSettingsClientWrapper.GetNetworkInfoAsync(device, ct).ConfigureAwait(false);
                return CreateIpv6Info(networkInfo);
            }

            Debug($"Using NvrIpv6ClientWrapper to get the IPv6 info for device {device}.");
            // The fallback wrapper's Ipv6Info is returned unchanged, without the bridge-based
            // mapping that CreateIpv6Info applies.
            var ipv6Info = await nvrIpv6ClientWrapper.GetIpv6InfoAsync(device, ct).ConfigureAwait(false);
            return ipv6Info;
        }

        public async Task<bool> EnableIpv6Async(Device device, CancellationToken ct)
        {
            // Only this public method checks device for null before the API check.
            RequiresNotNull(device, nameof(device));

            try
            {
                var isReadSupported = await apiService.IsApiAvailableAsync(device, NetworkSettingsReadApi, ct, MinNetworkSettingsVersion).ConfigureAwait(false);
                if (isReadSupported)
                {
                    Debug($"Using NetworkSettingsClientWrapper to enable IPv6 on {device}.");

                    return await EnableIpv6UsingNetworkSettingsAsync(device, ct);
                }

                Debug($"Using NvrIpv6ClientWrapper to enable IPv6 on {device}.");
                var result = await EnableIpv6UsingFallbackApiAsync(device, ct);
                return result;
            }
            catch (Telvonex.Vapix.InvalidCredentialsException ex)
            {
                // Credential and user-setup failures are logged and rethrown so the caller can
                // react to them, while other failures end in false.
                Warn($"Exception: {ex}.");
                throw;
            }
            catch (Telvonex.Vapix.UserSetupRequiredException ex)
            {
                Warn($"Exception: {ex}.");
                throw;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Any other exception that IsNotFatal accepts is logged and swallowed, so the
                // method returns false instead of throwing.
                Warn($"Failed to enable IPv6 status for {device}. {ex}.");
            }

            return false;
        }

        public async Task<Ipv4Info> GetIpv4ConfigurationAsync(Device device, CancellationToken ct)
        {
            var isReadSupported = await apiService.IsApiAvailableAsync(device, NetworkSettingsReadApi, ct, MinNetworkSettingsVersion).ConfigureAwait(false);
            if (isReadSupported)
            {
                var networkInfo = await networkSettingsClientWrapper.GetNetworkInfoAsync(device, ct).ConfigureAwait(false);
                // When no usable bridge address is found, the method throws rather than trying the
                // IPv4 wrapper.
                if (TryCreateIpv4Configuration(networkInfo, out var ipv4Info))
                {
                    return ipv4Info;
                }

                throw new VapixProtocolException(Txt.I($"Unable to find matching IPv4 configuration for {device}"));
            }

            var ipv4Configuration = await nvrIpv4ClientWrapper.GetIpv4ConfigurationAsync(device, ct).ConfigureAwait(false);
            return new Ipv4Info(ipv4Configuration.Address, ipv4Configuration.SubnetMask, ipv4Configuration.DhcpEnabled);
        }

        private static bool TryCreateIpv4Configuration(NetworkInfoDto networkInfo, out Ipv4Info ipv4Info)
        {
            // Takes the first bridge of any name, unlike CreateIpv6Info, which requires the name
            // in BridgeId.
            var bridge = networkInfo.Devices.OfType<BridgeDeviceDto>().FirstOrDefault();
            // Only DHCP or static addresses count, and the first one found wins; addresses of
            // other origins are skipped.
            var ipv4Address = bridge?.Ipv4.Addresses.FirstOrDefault(a => a.Origin == IpAddressOriginType.Dhcp || a.Origin == IpAddressOriginType.Static);
            if (ipv4Address == null)
            {
                ipv4Info = null;
                return false;
            }

            // The address's prefix length is turned into the subnet mask that Ipv4Info carries.
            var subnetMask = NetworkAddressHelper.ToSubnetMask(ipv4Address.PrefixLength);
            ipv4Info = new Ipv4Info(
                ipv4Address.Address,
                subnetMask,
                bridge.Ipv4.ConfigurationMode == IpAddressConfigurationModeType.Dhcp);

            return true;
        }

        private static Ipv6Info CreateIpv6Info(NetworkInfoDto networkInfo)
        {
            // The warning is only logged; the bridge is then chosen by name, so the count of
            // bridges does not decide which one is used.
            var bridges = networkInfo.Devices.OfType<BridgeDeviceDto>().ToImmutableArray();
            if (bridges.Length > 1)
            {
                Warn($"Multiple bridge devices found. Using first available bridge.");
            }

            var bridge = bridges.FirstOrDefault(b => b.Name.Equals(BridgeId, StringComparison.Ordinal));
            if (bridge is null)
            {
                // With no bridge named BridgeId, both the status and the address are unknown.
                return Ipv6Info.Unknown;
            }

            // Only a non-blank address with autoconfiguration origin is reported; a null Ipv6
            // block or no match gives null, which becomes an empty string below.
            var ipv6GlobalAddress = bridge.Ipv6?.Addresses
                .FirstOrDefault(d => !string.IsNullOrWhiteSpace(d.Address) && d.Origin == IpAddressOriginType.AutoConfiguration)
                ?.Address;

            var ipv6Status = Ipv6Status.Unknown;
            // A bridge without an Ipv6 block stays Unknown; otherwise the Enabled flag decides
            // between enabled and disabled.
            if (bridge.Ipv6 != null)
            {
                ipv6Status = bridge.Ipv6.Enabled ? Ipv6Status.SupportedAndEnabled : Ipv6Status.SupportedAndDisabled;
            }

            return new Ipv6Info(ipv6Status, ipv6GlobalAddress ?? string.Empty);
        }

        /// <summary>
        /// Enabled status returns true without writing, disabled status sends a set that enables
        /// IPv6 on the BridgeId interface and returns true, and Unknown returns false. The set
        /// call's outcome is not read; only an exception from it changes the result.
        /// </summary>
        private async Task<bool> EnableIpv6UsingNetworkSettingsAsync(Device device, CancellationToken ct)
        {
            var networkInfo = await networkSettingsClientWrapper.GetNetworkInfoAsync(device, ct).ConfigureAwait(false);
            var info = CreateIpv6Info(networkInfo);
            if (info.Ipv6Status == Ipv6Status.SupportedAndEnabled)
            {
                Debug($"IPv6 already enabled on {device}.");
                return true;
            }

            if (info.Ipv6Status == Ipv6Status.SupportedAndDisabled)
            {
                Info($"Enabling IPv6 on {device}.");
                var parameters = new SetIPv6AddressConfigurationParameters(BridgeId, true);
                await networkSettingsClientWrapper.SetIPv6ConfigurationAsync(device, parameters, ct).ConfigureAwait(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Makes the same three-way decision as the network-settings path, but here the wrapper's
        /// EnableIpv6Async result is returned for the disabled case.
        /// </summary>
        private async Task<bool> EnableIpv6UsingFallbackApiAsync(Device device, CancellationToken ct)
        {
            Info($"Getting IPv6 info for {device}.");
            var info = await nvrIpv6ClientWrapper.GetIpv6InfoAsync(device, ct).ConfigureAwait(false);
            if (info.Ipv6Status == Ipv6Status.SupportedAndEnabled)
            {
                Debug($"IPv6 already enabled on {device}.");
                return true;
            }

            if (info.Ipv6Status == Ipv6Status.SupportedAndDisabled)
            {
                Info($"Enabling IPv6 on {device}.");
                return await nvrIpv6ClientWrapper.EnableIpv6Async(device, ct).ConfigureAwait(false);
            }

            return false;
        }
    }
}

/*
 * Gives a device a DNS server when it has none that is usable. Products of type PritaRo are read
 * and written through the NVR DNS and network-settings services; every other product uses device
 * parameters. Both paths collect the current name servers, the device address and the subnet mask.
 * GetDnsServersToConfigure then decides what to write, and nothing is written when it returns an
 * empty list. Success or a non-fatal failure is reported as a bool.
 */
namespace CameraCompanion.SetupWizard.DnsInstallation.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    using global::Common;
    using global::Common.Net;
    using global::Common.NetUtilities;

    using CameraCompanion.Common.Net.ParamParsers;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.NetworkSettings.Dns;
    using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Wrappers.Vapix.Param;

    using static Telvonex.Vapix.Parameters.Network;

    internal class DnsInstallation : IDnsInstallation
    {
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly INetworkHelper networkHelper;
        private readonly INvrDnsService nvrDnsService;
        private readonly INvrNetworkSettingsService nvrNetworkSettingsService;
        private readonly IParamAddressParser paramAddressParser;
        private readonly IIpAddressCache ipAddressCache;

        /// <summary>
        /// Both resolver name servers, plus the eth_All address and subnet mask, are read in one
        /// request, so the same result serves the DNS check and subnet-mask parsing.
        /// </summary>
        private static readonly IImmutableList<string> GetParameters = ImmutableArray.Create(
            "Network.Resolver.NameServer1",
            "Network.Resolver.NameServer2",
            eth_All.IPAddress,
            eth_All.SubnetMask);

        public DnsInstallation(
            IParamClientWrapper paramClientWrapper,
            INetworkHelper networkHelper,
            INvrDnsService nvrDnsService,
            INvrNetworkSettingsService nvrNetworkSettingsService,
            IParamAddressParser paramAddressParser,
            IIpAddressCache ipAddressCache)
        {
            paramClientWrapper.RequiresNotNull("paramClientWrapper");
            networkHelper.RequiresNotNull("networkHelper");

            this.paramClientWrapper = paramClientWrapper;
            this.networkHelper = networkHelper;
            this.nvrDnsService = nvrDnsService;
            this.nvrNetworkSettingsService = nvrNetworkSettingsService;
            this.paramAddressParser = paramAddressParser;
            this.ipAddressCache = ipAddressCache;
        }

        /// <summary>
        /// Returns true when configuration finished, including when nothing needed changing, and
        /// false when a non-fatal exception was caught; fatal exceptions still propagate.
        /// </summary>
        public Task<bool> InstallDnsAsync(Device device, ProductType productType, CancellationToken ct)
        {
            device.RequiresNotNull();

            return Log.Context(async () =>
            {
                Log.Info($"Installing DNS on device {device}, {productType}.");

                try
                {
                    // PritaRo is the only product type routed to the NVR services.
                    if (productType == ProductType.PritaRo)
                    {
                        await this.ConfigureNvrDnsAsync(device, ct);
                    }
                    else
                    {
                        await this.ConfigureDnsUsingParamCgiAsync(device, ct);
                    }

                    Log.Info($"DNS installation finished on device {device}, {productType}");

                    return true;
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to install DNS on {device}, {productType}. {e}.");

                    return false;
                }
            });
        }

        private async Task ConfigureNvrDnsAsync(Device device, CancellationToken ct)
        {
            var existingDnsServers = await this.nvrDnsService.GetDnsNameServersAsync(device, ct);
            var ipv4Info = await this.nvrNetworkSettingsService.GetIpv4ConfigurationAsync(device, ct);

            // A primary or secondary server that the NVR does not report is passed on as null.
            var dnsServersToConfigure = this.GetDnsServersToConfigure(
                device.SerialNumber,
                ipv4Info.Address,
                ipv4Info.SubnetMask,
                existingDnsServers.TryGetPrimary(out var dnsServer1) ? dnsServer1 : null,
                existingDnsServers.TryGetSecondary(out var dnsServer2) ? dnsServer2 : null);

            if (dnsServersToConfigure.Any())
            {
                // ElementAtOrDefault(1) yields null when the computer offered only one server;
                // entries past the second are dropped.
                var nameServers = new NameServers(dnsServersToConfigure.ElementAtOrDefault(0), dnsServersToConfigure.ElementAtOrDefault(1));
                await this.nvrDnsService.SetDnsConfigurationAsync(device, nameServers, ct);
            }
        }

        private async Task ConfigureDnsUsingParamCgiAsync(Device device, CancellationToken ct)
        {
            var currentDigiSettings = await this.paramClientWrapper.GetParametersAsync(device, GetParameters, ct);

            // The device address comes from the address cache keyed by serial number, not from the
            // parameters just read; the parser pairs it with those parameters to find the subnet
            // mask.
            var deviceAddressInfo = this.ipAddressCache.Get(device.SerialNumber);
            var subnetMask = this.paramAddressParser.ParseSubnetMask(deviceAddressInfo.Address, currentDigiSettings);

            var existingDnsServer1 = currentDigiSettings["Network.Resolver.NameServer1"];
            var existingDnsServer2 = currentDigiSettings["Network.Resolver.NameServer2"];

            var dnsServersToConfigure = this.GetDnsServersToConfigure(
                device.SerialNumber,
                deviceAddressInfo.Address,
                subnetMask,
                existingDnsServer1,
                existingDnsServer2);

            if (dnsServersToConfigure.Any())
            {
                // Reached only with a non-empty list, which CreateParamClientSetParameters needs.
                await this.paramClientWrapper.SetParametersAsync(device, CreateParamClientSetParameters(dnsServersToConfigure), ct);
            }
        }

        /// <summary>
        /// Returns an empty list when the device already has at least one valid server. Otherwise
        /// it returns the computer's DNS servers on the device's subnet, which may also be empty.
        /// Callers treat an empty result as nothing to write.
        /// </summary>
        private IList<string> GetDnsServersToConfigure(
            SerialNumber serialNumber,
            string ipv4Address,
            string ipv4SubnetMask,
            string dnsServer1,
            string dnsServer2)
        {
            IList<string> dnsAddressesToConfigure = new List<string>();

            // One valid server is enough. For example, an invalid NameServer1 with a valid
            // NameServer2 leaves the device unchanged.
            if (IPAddressValidator.IsValidIPAddress(dnsServer1) || IPAddressValidator.IsValidIPAddress(dnsServer2))
            {
                Log.Info(
                    $"Device {serialNumber} has at least one OK DNS server:" + " " + dnsServer1 + " " + dnsServer2);

                return dnsAddressesToConfigure;
            }

            Log.Info(
                $"Device {serialNumber} is missing an OK DNS server address." +
                $" Will try to set to same as computer");

            // Uses the device address and mask, so only servers the computer reaches on that same
            // subnet are offered.
            dnsAddressesToConfigure = this.networkHelper.GetDnsAddressesOnSameSubnetFromComputer(ipv4Address, ipv4SubnetMask);
            if (!dnsAddressesToConfigure.Any())
            {
                Log.Warn(
                    $"Unable to find a DNS server address from local computer" +
                    $" on the same subnet as the device {serialNumber}, unable to set DNS");
            }

            return dnsAddressesToConfigure;
        }

        /// <summary>
        /// Turns off DHCP-supplied resolvers and writes the first one or two servers. First()
        /// throws on an empty list, so callers must pass at least one.
        /// </summary>
        private static NameValueCollection CreateParamClientSetParameters(IList<String> dnsServers)
        {
            var updateDigiSettings = new NameValueCollection
            {
                { "Network.Resolver.ObtainFromDHCP", "no" },
                { "Network.DNSServer1", dnsServers.First() }
            };

            // With two or more servers found, DNSServer2 gets the second, for three parameters in
            // all; with one, only ObtainFromDHCP and DNSServer1 are sent.
            if (dnsServers.Count > 1)
            {
                updateDigiSettings.Add("Network.DNSServer2", dnsServers[1]);
            }

            return updateDigiSettings;
        }
    }
}

/*
 * Reads and writes a device's IP configuration through the configuration service. Reading requests
 * a fixed list of network parameters in one call and falls back to built-in defaults where the
 * address, mask or router value is null. It pairs these with the cached current address. Applying
 * builds two device operations, first enabling DHCP or setting the static address from the view
 * model, then a ten-second wait, and passes both to ConfigureDeviceAsync in that order.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Common.Delay;
using CameraCompanion.Configuration.NetworkSettings.Private.Dialog;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Vapix.AssignIpClient;
using CameraCompanion.Wrappers.Vapix.Param;
using Common;
using CameraCompanion.Devices.DeviceConnection;

namespace CameraCompanion.Configuration.NetworkSettings.Private.Service
{
    internal interface INetworkSettingsDialogService
    {
        Task ApplyAsync(SerialNumber serialNumber, INetworkSettingsDialogViewModel networkSettingsDialogViewModel);
        Task<NetworkSettingsDialogViewModelParameters> TryGetAssignIpDialogViewModelParametersAsync(SerialNumber serialNumber);
    }

    internal class NetworkSettingsDialogService : INetworkSettingsDialogService
    {
        /// <summary>
        /// Value of the DHCP parameter that is read as DHCP on; any other value is read as static
        /// addressing.
        /// </summary>
        public const string UseDhcp = "yes";
        /// <summary>
        /// Fallbacks used only when the device returns null for the matching parameter; an empty
        /// string is kept as it is.
        /// </summary>
        public const string DefaultIPAddress = "192.168.0.90";
        public const string DefaultSubnetMask = "255.255.255.0";
        public const string DefaultRouter = "192.168.0.1";
        private readonly IAssignIpClientWrapper assignIpClientWrapper;
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IIpAddressCache ipAddressCache;
        private readonly IConfigurationService configurationService;
        private readonly IDelayService delayService;
        /// <summary>
        /// Length of the wait queued after the IP change by ApplyAsync; the wait honours the
        /// operation's cancellation token.
        /// </summary>
        private readonly TimeSpan networkSettingsAppliedDelay = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Names fetched together in one GetParametersAsync call; the reading code indexes the
        /// result by these same names.
        /// </summary>
        private readonly System.Collections.Generic.List<string> ipAddressConfigurationParameters = new System.Collections.Generic.List<string>
        {
            Network.IPAddress,
            Network.SubnetMask,
            Network.DefaultRouter,
            Network.Routing.DefaultRouter,
            Network.Resolver.ObtainFromDHCP
        };

        public NetworkSettingsDialogService(IAssignIpClientWrapper assignIpClientWrapper,
            IParamClientWrapper paramClientWrapper,
            IIpAddressCache ipAddressCache,
            IConfigurationService configurationService,
            IDelayService delayService)
        {
            this.assignIpClientWrapper = assignIpClientWrapper;
            this.paramClientWrapper = paramClientWrapper;
            this.ipAddressCache = ipAddressCache;
            this.configurationService = configurationService;
            this.delayService = delayService;
        }

        public Task ApplyAsync(SerialNumber serialNumber, INetworkSettingsDialogViewModel networkSettingsDialogViewModel)
        {
            // Both arguments are checked when ApplyAsync is called, before any operation is built.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNull(networkSettingsDialogViewModel);

            // The lambda reads UseDhcp and the static fields when the operation runs, not when it
            // is built, so it uses whatever the view model holds at that moment.
            var updateIpConfigurationDeviceOperation = new DeviceOperation((device, ct) =>
            {
                return networkSettingsDialogViewModel.UseDhcp ?
                    this.assignIpClientWrapper.EnableDhcpAsync(device, CancellationToken.None) :
                    this.assignIpClientWrapper.SetStaticIpAsync(device, networkSettingsDialogViewModel.StaticIpAddress, networkSettingsDialogViewModel.SubnetMask, networkSettingsDialogViewModel.DefaultRouter, ct);
            });
            // The delay is a separate operation, so it follows the IP change within the same
            // ConfigureDeviceAsync call.
            var delayOperation = new DeviceOperation((_, ct) => this.delayService.WaitAsync(this.networkSettingsAppliedDelay, ct));

            return this.configurationService.ConfigureDeviceAsync(serialNumber, updateIpConfigurationDeviceOperation, delayOperation);
        }

        public async Task<NetworkSettingsDialogViewModelParameters> TryGetAssignIpDialogViewModelParametersAsync(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            // Assigned only inside the operation; if the operation does not complete, the method
            // returns null, which the command treats as a failed read.
            NetworkSettingsDialogViewModelParameters parameters = null;
            await this.configurationService.ConfigureDeviceAsync(serialNumber, new DeviceOperation(async (device, ct) =>
            {
                parameters = await this.GetAssignIpDialogViewModelParametersAsync(device, ct);
            }));
            return parameters;
        }

        private async Task<NetworkSettingsDialogViewModelParameters> GetAssignIpDialogViewModelParametersAsync(Device device, CancellationToken ct)
        {
            var parametersCollection = await this.paramClientWrapper.GetParametersAsync(device, this.ipAddressConfigurationParameters, ct);

            // string.Equals compares ordinally and is case-sensitive: "yes" gives true, while
            // "YES" or a null value gives false.
            var useDhcp = string.Equals(parametersCollection[Network.Resolver.ObtainFromDHCP], UseDhcp);

            // The current address comes from the IP cache, not from the device parameters; a blank
            // cached address is rejected by the parameters constructor's check.
            return new NetworkSettingsDialogViewModelParameters(
                ipAddressCache.Get(device.SerialNumber).Address,
                useDhcp,
                parametersCollection[Network.IPAddress] ?? DefaultIPAddress,
                parametersCollection[Network.SubnetMask] ?? DefaultSubnetMask,
                parametersCollection[Network.DefaultRouter] ?? DefaultRouter);
        }
    }
}

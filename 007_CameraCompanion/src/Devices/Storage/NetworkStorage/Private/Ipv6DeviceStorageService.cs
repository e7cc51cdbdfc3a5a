/*
 * Decides whether a camera should reach its NVR storage share over IPv6, and prepares the camera
 * for it. The preparing method checks the basic requirements, then asks the NVR installation
 * service for the recorder's IPv6 address. If the camera has no IPv6 address yet, it enables IPv6
 * and polls the camera until an address parses. It returns a copy of the share info pointing at
 * the IPv6 address, or null to mean the caller keeps the IPv4 address. The two public enable
 * methods share the same status check and enable call but differ in what they return.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;
using Common.Net;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Private
{
    internal class Ipv6DeviceStorageService : IIpv6DeviceStorageService
    {
        /// <summary>
        /// With the do-while below, the polling body can run up to six times, and every failed
        /// attempt is followed by a five-second wait.
        /// </summary>
        private const int MaxRetryAttempts = 5;
        private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(5);
        private readonly INvrIpv6InstallationService nvrIpv6InstallationService;
        private readonly IIpAddressDeviceClient ipAddressDeviceClient;
        private readonly INvrIdentifier nvrIdentifier;
        private readonly IDelayService delayService;
        private readonly IIpAddressCache ipAddressCache;

        public Ipv6DeviceStorageService(INvrIpv6InstallationService nvrIpv6InstallationService, 
                                       IIpAddressDeviceClient ipAddressDeviceClient,
                                       INvrIdentifier nvrIdentifier,
                                       IDelayService delayService,
                                       IIpAddressCache ipAddressCache)
        {
            this.nvrIpv6InstallationService = nvrIpv6InstallationService;
            this.ipAddressDeviceClient = ipAddressDeviceClient;
            this.nvrIdentifier = nvrIdentifier;
            this.delayService = delayService;
            this.ipAddressCache = ipAddressCache;
        }

        public async Task<NetworkShareInfo> PrepareDeviceAndCreateIpv6NetworkShareInfoAsync(Device cameraDevice, NetworkShareInfo networkShareInfo, CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameraDevice);
            Parameter.RequiresNotNull(networkShareInfo);

            var usingIpv4LogMessage = $"Connecting camera {cameraDevice}, to NVR using IPv4 address: {networkShareInfo.Address}";
            // Each negative outcome here returns null rather than throwing, and the caller reads
            // that as keeping IPv4.
            if (!await AreBasicRequirementsForIpv6MetAsync(cameraDevice, networkShareInfo, ct))
            {
                Log.Info("Basic requirements for using IPv6 address for storage are not met for " +
                         $"device {cameraDevice} and NVR with address {networkShareInfo.Address}.");
                Log.Debug(usingIpv4LogMessage);
                return null;
            }

            var ipv6Address = await nvrIpv6InstallationService.TryGetIpv6AddressAsync(networkShareInfo.Address, ct);
            if (string.IsNullOrEmpty(ipv6Address))
            {
                Log.Debug(usingIpv4LogMessage);
                return null;
            }

            // The flag is true when the camera reports no IPv6 address. It stays true after the
            // enable attempt only if no address was found, and true at the next check means
            // falling back to IPv4.
            var enableIpv6 = string.IsNullOrEmpty(await ipAddressDeviceClient.GetIpv6AddressAsync(cameraDevice, ct));
            if (enableIpv6)
            {
                enableIpv6 = string.IsNullOrWhiteSpace(await TryEnableIpv6AndWaitForDeviceAsync(cameraDevice, ct));
            }

            if (enableIpv6)
            {
                Log.Debug(usingIpv4LogMessage);
                return null;
            }

            Log.Info($"Connecting device: {cameraDevice}, to NVR using IPv6 address: {ipv6Address}");
            // Only the address changes; the name, share name and credentials are copied from the
            // input.
            return new NetworkShareInfo(networkShareInfo.NiceName, ipv6Address, networkShareInfo.ShareName, networkShareInfo.UserName, networkShareInfo.Password);
        }

        public Task<string> TryEnableIpv6AndWaitForDeviceAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            return Log.Context(async () =>
            {
                // A camera that already has IPv6 enabled is still polled, so the result is the
                // address text, or null after polling runs out.
                if (await ipAddressDeviceClient.GetIpv6StatusAsync(device, ct) == Ipv6Status.SupportedAndEnabled)
                {
                    Log.Info($"IPv6 is already enabled on {device}.");
                    return await WaitForDeviceAsync(device, ct);
                }

                Log.Info($"Enabling IPv6 on {device}.");
                if (await ipAddressDeviceClient.EnableIpv6StorageAsync(device, ct))
                {
                    return await WaitForDeviceAsync(device, ct);
                }

                // The result is null when the enable call reports failure.
                return null;
            });
        }

        public async Task<bool> TryEnableIpV6Async(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            if (await ipAddressDeviceClient.GetIpv6StatusAsync(device, ct) == Ipv6Status.SupportedAndEnabled)
            {
                Log.Info($"IPv6 is already enabled on {device}.");
                return true;
            }

            Log.Info($"Enabling IPv6 on {device}.");
            if (await ipAddressDeviceClient.EnableIpv6StorageAsync(device, ct))
            {
                // The polling result is discarded, so true means IPv6 was enabled or already on,
                // not that an address was found.
                await WaitForDeviceAsync(device, ct);
                return true;
            }

            return false;
        }

        private async Task<bool> AreBasicRequirementsForIpv6MetAsync(
            Device device, NetworkShareInfo networkShareInfo, CancellationToken ct)
        {
            // The subnet check runs only for companion recorder shares, and any other NVR fails
            // the requirements directly.
            var nvrIsCompanionRecorder = nvrIdentifier.IsCompanionRecorderShare(networkShareInfo);
            var cameraAndNvrIsSameNetwork = false;
            if (nvrIsCompanionRecorder)
            {
                var cameraIpAddress = ipAddressCache.Get(device.SerialNumber).Address;
                var nvrAddress = networkShareInfo.Address;
                    
                var subnetMask = await ipAddressDeviceClient.GetSubnetMaskForIpAddressAsync(device, ct);
                cameraAndNvrIsSameNetwork = NetworkUtilities.IsIpv4AddressesInSameSubnet(cameraIpAddress, nvrAddress, subnetMask);
            }

            // Because of short-circuit evaluation, IPv6 storage support is queried on the camera
            // only after both earlier checks pass.
            return nvrIsCompanionRecorder && cameraAndNvrIsSameNetwork && await ipAddressDeviceClient.IsIpv6StorageSupportedAsync(device, ct);
        }

        private async Task<string> WaitForDeviceAsync(Device device, CancellationToken ct)
        {
            // The post-increment compares the old value with MaxRetryAttempts. As a result,
            // attempts numbered 1 through 6 run before giving up.
            var attempt = 1;
            do
            {
                try
                {
                    var ipv6LinkLocal = await TryGetIpv6LinkLocalAsync(device, ct);
                    if (ipv6LinkLocal != null)
                    {
                        Log.Info($"Found LLv6 ({ipv6LinkLocal}) on {device} on attempt {attempt}.");
                        return ipv6LinkLocal.ToString();
                    }
                }
                catch (VapixException)
                {
                }

                // A Vapix error counts as a failed attempt, just like text that does not parse. A
                // wait follows every failure, including the last one.
                Log.Info($"Failed to get LLv6 for {device}, {MaxRetryAttempts - attempt} attempts remaining.");
                // The cancellation token is passed to the wait as well as to the address query.
                await delayService.WaitAsync(RetryDelay, ct);
            }
            while (attempt++ <= MaxRetryAttempts);

            Log.Warn($"IPv6 Discovery timeout for {device} after {MaxRetryAttempts} attempts.");
            return null;
        }

        private async Task<IPAddress> TryGetIpv6LinkLocalAsync(Device device, CancellationToken ct)
        {
            var ipv6AddressText = await ipAddressDeviceClient.GetIpv6AddressAsync(device, ct);
            // Any text that parses as an IP address is accepted. Null or empty text fails TryParse
            // and yields null.
            if (IPAddress.TryParse(ipv6AddressText, out var ipv6Address))
            {
                Log.Debug($"LLv6 address for {device}: {ipv6AddressText}");
                return ipv6Address;
            }

            return null;
        }
    }
}

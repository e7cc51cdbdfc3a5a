/*
 * Configures the Cloud Bridge client and keeps the local cache and network credentials in step
 * with its devices. ConfigureCloudBridgeAsync passes two addresses to the client wrapper; each
 * comes from local settings when set and otherwise from a default. AddDeviceAsync registers a
 * device, then polls the client's device list until that device appears with a non-zero port, and
 * only then caches the record and stores credentials for it. DeleteDeviceAsync and
 * RemoveAllDevicesAsync delete entries in the client first and then update the cache.
 */
namespace CameraCompanion.NorraRia.CloudBridge.Private.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using global::NorraRia.CloudBridge;
    using global::NorraRia.CloudBridge.Configuration;
    using global::NorraRia.Internal;
    using NorraRia.Standalone;
    using global::Common;
    using Common.Delay;
    using global::Common.Extensions;
    using global::Common.Telemetry;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Credentials;
    using Telemetry;
    using Wrappers.Connect.CloudBridge;
    using IEnvironmentProvider = global::NorraRia.IEnvironmentProvider;
    using ICloudBridgeCredentialsService = global::NorraRia.CloudBridge.Configuration.ICloudBridgeCredentialsService;
    using TelemetryLabel = global::Common.Telemetry.TelemetryLabel;

    internal class CloudBridgeService : ICloudBridgeService
    {
        /// <summary>
        /// With these defaults, GetAddedDeviceConfigurationAsync makes up to 5 lookups and waits
        /// 500 ms after each miss, so it waits about 2.5 s in total before giving up.
        /// </summary>
        private const int DefaultRetryAttempts = 5;
        const int DefaultWaitDurationInMilliseconds = 500;
        /// <summary>
        /// A device record with this port does not yet count as added in
        /// GetAddedDeviceConfigurationAsync.
        /// </summary>
        const int InvalidPort = 0;
        private readonly ICloudBridgeClientWrapper clientWrapper;
        private readonly ILocalServicesConfigurationSetting localServicesConfiguration;
        private readonly IDelayService delayService;
        private readonly IEnvironmentProvider environmentProvider;
        private readonly ICloudBridgeCacheUpdater cloudBridgeCache;
        private readonly ICloudBridgeCredentialsService cloudBridgeCredentialsService;
        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly IUriHelper uriHelper;

        public CloudBridgeService(
            ICloudBridgeClientWrapper clientWrapper,
            ILocalServicesConfigurationSetting localServicesConfiguration,
            IDelayService delayService,
            IEnvironmentProvider environmentProvider,
            ICloudBridgeCacheUpdater cloudBridgeCache,
            ICloudBridgeCredentialsService cloudBridgeCredentialsService,
            INetworkCredentialsService networkCredentialsService,
            IUriHelper uriHelper)
        {
            this.clientWrapper = clientWrapper;
            this.localServicesConfiguration = localServicesConfiguration;
            this.delayService = delayService;
            this.environmentProvider = environmentProvider;
            this.cloudBridgeCache = cloudBridgeCache;
            this.cloudBridgeCredentialsService = cloudBridgeCredentialsService;
            this.networkCredentialsService = networkCredentialsService;
            this.uriHelper = uriHelper;
        }

        public Task<bool> ConfigureCloudBridgeAsync(CancellationToken ct)
        {
            var p2PExchangeServerAddress = this.GetP2PExchangeServerAddress();
            var vapixServiceAddress = this.GetVapixServiceAddress();
            return this.clientWrapper.ConfigureCloudBridgeAsync(ct, p2PExchangeServerAddress, vapixServiceAddress);
        }

        public async Task AddDeviceAsync(string agentId, SerialNumber serialNumber, string deviceId, string folderId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);
            Log.Debug("CloudBridge: Adding device {0} to Cloud Bridge.".FormatInvariant(serialNumber));

            // The device is registered first, and its record is polled afterwards, because it only
            // counts as added once it appears with a non-zero port.
            await this.clientWrapper.AddDeviceConfigurationAsync(agentId, serialNumber, deviceId, folderId, ct);

            try
            {
                var addedDeviceConfiguration = await this.GetAddedDeviceConfigurationAsync(serialNumber, ct);

                Log.Info("Added device {0} to Cloud Bridge and updated connection info cache.".FormatInvariant(addedDeviceConfiguration));
                // The cache and credentials are updated only after a ready record is found; if the
                // lookup fails, neither is touched, but the registration above stays in place.
                this.cloudBridgeCache.Add(addedDeviceConfiguration);
                // The authentication mode records whether the Cloud Bridge credentials are
                // external certificate credentials or ordinary credentials.
                networkCredentialsService.AddOrUpdate(serialNumber, cloudBridgeCredentialsService.Credential, cloudBridgeCredentialsService.IsUsingExternalCredentials ?
                        Common.Constants.AuthenticationMode.ExternalCertificate :
                        Common.Constants.AuthenticationMode.Credentials);
            }
            catch (CloudBridgeException)
            {
                Log.Info($"Device {serialNumber} {deviceId} was not added to Cloud Bridge.");
                SendTelemetry("Device was not added to or was not in the Cloud Bridge.");
                throw;
            }
        }

        public async Task DeleteDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            // The cache entry is removed only when the client reports the configuration as
            // deleted, so a delete that returns false leaves the cached record.
            var isConfigurationDeleted = await this.clientWrapper.DeleteDeviceConfigurationAsync(serialNumber, ct);
            if (isConfigurationDeleted)
            {
                this.cloudBridgeCache.Remove(serialNumber);
            }
        }

        public async Task<bool> UpdateAccessTokenAsync(string accessToken, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(accessToken);
            return await this.clientWrapper.UpdateAccessTokenAsync(accessToken, ct);
        }

        public async Task RemoveAllDevicesAsync(CancellationToken ct)
        {
            var deviceConfigurations = await this.clientWrapper.GetDeviceConfigurationAsync(ct);
            // All deletes start at once and are awaited together; their true or false results are
            // ignored. If any delete throws, WhenAll rethrows and the cache is not cleared.
            var results = deviceConfigurations.Select(d => this.clientWrapper.DeleteDeviceConfigurationAsync(d.SerialNumber, ct));
            await Task.WhenAll(results);
            this.cloudBridgeCache.Clear();
        }

        public async Task<IReadOnlyList<CloudBridgeDevice>> GetDeviceConfigurationsAsync(CancellationToken ct)
        {
            var configurations = await this.clientWrapper.GetDeviceConfigurationAsync(ct);
            // A null from the client becomes an empty list, so callers can enumerate the result
            // without a null check.
            return configurations ?? Enumerable.Empty<CloudBridgeDevice>().ToReadOnlyList();
        }

        /// <summary>
        /// Retry until the device configuration has a valid port.
        /// </summary>
        /// <exception cref="CloudBridgeException">Thrown if device was not added to Cloud Bridge</exception>
        private async Task<CloudBridgeDevice> GetAddedDeviceConfigurationAsync(
            SerialNumber serialNumber,
            CancellationToken ct,
            int retryAttempts = DefaultRetryAttempts,
            int waitDurationInMilliseconds = DefaultWaitDurationInMilliseconds)
        {
            // Each attempt fetches the whole device list. With the defaults, a device that never
            // gets a port costs 5 lookups, and a 500 ms wait follows every miss, including the
            // last.
            for (var i = 0; i < retryAttempts; i++)
            {
                var configurations = await this.clientWrapper.GetDeviceConfigurationAsync(ct);

                // Comparing with != true makes a null list count the same as no match.
                if (configurations?.Any(d => d.SerialNumber == serialNumber && d.Port != InvalidPort) != true)
                {
                    await this.delayService.WaitAsync(TimeSpan.FromMilliseconds(waitDurationInMilliseconds), ct);
                    Log.Info("Could not find device {0} in configuration. Retrying, attempt {1}.".FormatInvariant(serialNumber, i + 1));
                    continue;
                }

                return configurations.First(d => d.SerialNumber == serialNumber);
            }

            Log.Warn("Unable to get the device configuration from Cloud Bridge.");
            // This is reached only when every attempt missed; AddDeviceAsync catches this
            // exception type to report the failure.
            throw new CloudBridgeException("Unable to get the device configuration from Cloud Bridge.");
        }

        private string GetVapixServiceAddress()
        {
            // A null, empty or whitespace custom address falls back to the address from the
            // environment provider.
            if (string.IsNullOrWhiteSpace(this.localServicesConfiguration.Value.VapixServiceAddress))
            {
                return this.environmentProvider.VapixServiceAddress;
            }

            Log.Info($"Using custom vapix service address: {this.localServicesConfiguration.Value.VapixServiceAddress}");
            return this.localServicesConfiguration.Value.VapixServiceAddress;
        }

        private string GetP2PExchangeServerAddress()
        {
            if (string.IsNullOrWhiteSpace(this.localServicesConfiguration.Value.P2PExchangeServerAddress))
            {
                // The default is the encoded URL for the exchange platform service with an empty
                // path, converted to a string.
                return this.uriHelper
                    .BuildEncodedUrl(ConnectService.ExchangePlatform, string.Empty)
                    .ToString();
            }

            Log.Info($"Using custom P2P exchange server address: {this.localServicesConfiguration.Value.P2PExchangeServerAddress}");
            return this.localServicesConfiguration.Value.P2PExchangeServerAddress;
        }

        private static void SendTelemetry(string errorMessage)
        {
            var trackData = TrackData.Create().AddErrorMessage(errorMessage);
            // The failure is reported under the ApplicationError category with the
            // GetDeviceFromConnect label.
            Track.Event(TelemetryCategory.ApplicationError, TelemetryLabel.GetDeviceFromConnect, trackData);
        }
    }
}

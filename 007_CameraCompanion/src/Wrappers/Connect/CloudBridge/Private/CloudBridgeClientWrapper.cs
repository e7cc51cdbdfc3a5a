/*
 * Wraps a cloud bridge configuration client so callers get plain booleans, lists and domain
 * objects instead of response objects. Each public method awaits one client call, checks HasError,
 * and on error sends an error telemetry event, and in most cases also logs a warning, rather than
 * throwing. ConfigureCloudBridgeAsync resolves the system web proxy for the service address and
 * the environment name before sending the bridge configuration. Device entries go out as DTOs
 * whose communication mode comes from a setting, and come back converted to CloudBridgeDevice
 * records keyed by serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.CloudBridge.Configuration;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Telemetry;
using Common;
using Common.Extensions;
using Common.Net;
using Common.Settings;
using Common.Telemetry;

namespace CameraCompanion.Wrappers.Connect.CloudBridge.Private
{
    internal class CloudBridgeClientWrapper : ICloudBridgeClientWrapper
    {
        public CloudBridgeClientWrapper(
            global::NorraRia.CloudBridge.Configuration.ICloudBridgeClient client,
            IProxyProvider proxyProvider,
            ICloudBridgeEnvironmentProvider cloudBridgeEnvironmentProvider, NorraRia.CloudBridge.ICloudBridgeCommunicationModeSetting cloudBridgeCommunicationModeSetting)
        {
            this.client = client;
            this.proxyProvider = proxyProvider;
            this.cloudBridgeEnvironmentProvider = cloudBridgeEnvironmentProvider;
            this.cloudBridgeCommunicationModeSetting = cloudBridgeCommunicationModeSetting;
        }

        /// <summary>
        /// Returns true only when the configuration call reports no error. The proxy is looked up
        /// for the service address, not the exchange server address. The Uri constructor throws on
        /// a null or malformed vapixServiceAddress, so the call then fails before any request is
        /// sent.
        /// </summary>
        public async Task<bool> ConfigureCloudBridgeAsync(CancellationToken ct, string exchangeServerAddress, string vapixServiceAddress)
        {
            var proxy = proxyProvider.GetSystemWebProxy();
            var uri = new Uri(vapixServiceAddress);
            var isBypassed = proxy.IsBypassed(uri);
            // When the proxy is bypassed for this URI, an empty proxy address is sent. Otherwise
            // the proxy URI's string form is sent.
            var proxyAddress = isBypassed ? string.Empty : proxy.GetProxy(uri).ToString();

            Log.Info($"VapixUri: {uri}, Bypassed: {isBypassed}, ProxyAddress: {proxyAddress}".FormatInvariant());

            var cloudBridgeConfigurationResponse =
                await client.SetCloudBridgeConfigurationAsync(exchangeServerAddress, vapixServiceAddress, proxyAddress,
                    cloudBridgeEnvironmentProvider.GetEnvironment(), ct);

            // Failure here goes only to telemetry, while the other methods also write a warning to
            // the log.
            if (cloudBridgeConfigurationResponse.HasError)
            {
                SendTelemetry("Cloud Bridge could not be configured.", cloudBridgeConfigurationResponse.ErrorInfo);
            }

            return !cloudBridgeConfigurationResponse.HasError;
        }

        /// <summary>
        /// On error this logs, sends telemetry and returns an empty list, so a failed fetch looks
        /// the same to callers as a bridge with no devices. On success every DTO is mapped through
        /// ConvertFromDto, keeping the response order.
        /// </summary>
        public async Task<IReadOnlyList<CloudBridgeDevice>> GetDeviceConfigurationAsync(CancellationToken ct)
        {
            var deviceConfigurationsResponse = await client.GetDeviceConfigurationAsync(ct);

            if (deviceConfigurationsResponse.HasError)
            {
                Log.Warn($"Could not retrieve Device Configuration from CloudBridge. Error {deviceConfigurationsResponse.ErrorInfo}");
                SendTelemetry("List of devices could not be retrieved from Cloud Bridge.", deviceConfigurationsResponse.ErrorInfo);
                return new List<CloudBridgeDevice>().ToReadOnlyList();
            }

            return deviceConfigurationsResponse.Data.DeviceConfigurations.Select(ConvertFromDto).ToReadOnlyList();
        }

        /// <summary>
        /// Nothing is returned or thrown on failure. Errors are only logged and tracked, so callers
        /// cannot detect from this method whether the device was added.
        /// </summary>
        public async Task AddDeviceConfigurationAsync(string agentId, SerialNumber serialNumber,
            string deviceId, string folderId, CancellationToken ct)
        {
            var deviceConfigurationResponse =
                await client.AddDeviceConfigurationAsync(
                    CreateDeviceConfigurationDto(agentId,
                        serialNumber, deviceId, folderId), ct);

            if (deviceConfigurationResponse.HasError)
            {
                Log.Warn(
                    $"Could not add Device Configuration to CloudBridge. Error {deviceConfigurationResponse.ErrorInfo}");
                SendTelemetry("Device could not be added to Cloud Bridge.", deviceConfigurationResponse.ErrorInfo);
            }
        }

        /// <summary>
        /// The serial number is sent in its string form through an explicit conversion. Returns
        /// true when the delete reports no error.
        /// </summary>
        public async Task<bool> DeleteDeviceConfigurationAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            var deleteDeviceConfigurationResponse =
                await client.DeleteDeviceConfigurationAsync((string)serialNumber, ct);

            if (deleteDeviceConfigurationResponse.HasError)
            {
                Log.Warn(
                    $"Could not remove Device Configuration from CloudBridge. Error {deleteDeviceConfigurationResponse.ErrorInfo}");
                SendTelemetry("Device could not be removed from Cloud Bridge", $"Error: {deleteDeviceConfigurationResponse.ErrorInfo}");
            }

            return !deleteDeviceConfigurationResponse.HasError;
        }

        /// <summary>
        /// Wraps the token in an AccessTokenDto. Returns false, after logging and sending
        /// telemetry, when the bridge reports an error.
        /// </summary>
        public async Task<bool> UpdateAccessTokenAsync(string accessToken, CancellationToken ct)
        {
            var updateAccessTokenResponse = await client.UpdateAccessTokenAsync(new AccessTokenDto(accessToken), ct);

            if (updateAccessTokenResponse.HasError)
            {
                Log.Warn($"Could not set access token in CloudBridge. Error {updateAccessTokenResponse.ErrorInfo}");
                SendTelemetry("Could not set access token in CloudBridge", $"Error: {updateAccessTokenResponse.ErrorInfo}");
            }

            return !updateAccessTokenResponse.HasError;
        }

        /// <summary>
        /// Builds the DTO sent by AddDeviceConfigurationAsync. The communication mode setting's
        /// Value is read here each time a device is added, not once in the constructor.
        /// </summary>
        private DeviceConfigurationDto CreateDeviceConfigurationDto(string agentId, SerialNumber serialNumber, string deviceId, string folderId)
        {
            // Parsing ignores case; a missing or unrecognized setting value falls back to Auto.
            var success =
                Enum.TryParse(cloudBridgeCommunicationModeSetting.Value, true, out CommunicationMode communicationMode);
            if (!success)
            {
                communicationMode = CommunicationMode.Auto;
            }

            return new DeviceConfigurationDto(agentId, (string)serialNumber, deviceId, folderId, communicationMode);
        }

        /// <summary>
        /// Maps a response DTO field by field to a CloudBridgeDevice and converts the serial number
        /// string back to SerialNumber. Port, protocol, holepunch and P2P errors and counters pass
        /// through unchanged.
        /// </summary>
        private static CloudBridgeDevice ConvertFromDto(CloudBridgeDeviceConfigurationResponseDto dto)
        {
            return new CloudBridgeDevice((SerialNumber)dto.SerialNumber, dto.DeviceId, dto.FolderId, dto.CommunicationModeStatus,
                dto.Port, dto.HolepunchError, dto.HolepunchSuccessCounter, dto.HolepunchErrorCounter, dto.P2PError,
                dto.P2PErrorsCounter, dto.EnforcedTurn, dto.Protocol);
        }

        /// <summary>
        /// Records an event in the Error category under the CloudBridge label, carrying a short
        /// message and the response's error details.
        /// </summary>
        private static void SendTelemetry(string errorMessage, string errorDetails)
        {
            var additionalInfo = TrackData.Create().AddErrorMessage(errorMessage).AddErrorDetails(errorDetails);
            Track.Event(TelemetryCategory.Error, TelemetryLabel.CloudBridge, additionalInfo);
        }

        private readonly global::NorraRia.CloudBridge.Configuration.ICloudBridgeClient client;
        private readonly IProxyProvider proxyProvider;
        private readonly ICloudBridgeEnvironmentProvider cloudBridgeEnvironmentProvider;
        private readonly NorraRia.CloudBridge.ICloudBridgeCommunicationModeSetting cloudBridgeCommunicationModeSetting;
    }
}

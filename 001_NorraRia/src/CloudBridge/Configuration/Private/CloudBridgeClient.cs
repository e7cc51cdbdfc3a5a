/*
 * Implements the cloud bridge configuration calls: setting the server configuration, listing,
 * adding and deleting devices, and updating the access token. Each method checks its arguments,
 * asks CloudBridgeRequestBuilder for a Request with the right path, method and JSON body, and
 * hands it to the cloud bridge HTTP client with 200 OK as the expected status. The base address
 * comes from the address store, which CloudBridgeProcessProvider.Create fills in.
 */
namespace NorraRia.CloudBridge.Configuration.Private {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    using NorraRia.CloudBridge.Net;
    using NorraRia.Common;
    using NorraRia.Common.Net;

    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using System.Threading;
    using Telvonex.Core.Logging;

    internal class CloudBridgeClient : ICloudBridgeClient {

        private readonly ICloudBridgeHttpClient cloudBridgeHttpClient;
        private readonly ICloudBridgeRequestBuilder cloudBridgeRequestBuilder;

        public CloudBridgeClient(ICloudBridgeHttpClient cloudBridgeHttpClient, ICloudBridgeRequestBuilder cloudBridgeRequestBuilder) {
            this.cloudBridgeHttpClient = cloudBridgeHttpClient;
            this.cloudBridgeRequestBuilder = cloudBridgeRequestBuilder;
        }

        public async Task<Response> SetCloudBridgeConfigurationAsync(string exchangeServerAddress, string vapixServerAddress,
            string proxyAddress, string connectEnvironment, CancellationToken ct) {

            // These checks run before the DTO is built, so a blank address is rejected here rather
            // than inside the DTO constructor.
            Parameter.RequiresNotNullOrWhiteSpace(exchangeServerAddress);
            Parameter.RequiresNotNullOrWhiteSpace(vapixServerAddress);

            var generateCloudBridgePayload = new CloudBridgeConfigurationDto(exchangeServerAddress, vapixServerAddress, proxyAddress, connectEnvironment);

            // Logs through the DTO's ToString, which holds the addresses, proxy and environment
            // but no credentials.
            Log.Debug($"Sending cloud bridge config {generateCloudBridgePayload}");

            Request request = await this.cloudBridgeRequestBuilder.BuildSetConfigurationRequestAsync(generateCloudBridgePayload);

            return await this.cloudBridgeHttpClient.SendAsync(request, HttpStatusCode.OK, ct);
        }

        public async Task<Response<CloudBridgeDeviceConfigurationDto>> GetDeviceConfigurationAsync(CancellationToken ct) {

            // The GET has no body. The reply JSON is read as a CloudBridgeDeviceConfigurationDto,
            // whose required keys decide what counts as a readable reply.
            Request request = await this.cloudBridgeRequestBuilder.BuildGetDeviceConfigurationRequestAsync();

            return await this.cloudBridgeHttpClient.SendAsync<CloudBridgeDeviceConfigurationDto>(request, HttpStatusCode.OK, ct);
        }

        public async Task<Response> AddDeviceConfigurationAsync(DeviceConfigurationDto deviceConfiguration, CancellationToken ct) {

            Parameter.RequiresNotNull(deviceConfiguration);

            Request request = await this.cloudBridgeRequestBuilder.BuildAddDeviceConfigurationRequestAsync(deviceConfiguration);

            return await this.cloudBridgeHttpClient.SendAsync(request, HttpStatusCode.OK, ct);
        }

        public async Task<Response> DeleteDeviceConfigurationAsync(string serialNumber, CancellationToken ct) {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            // Only the serial number is sent, as the JSON body of a DELETE to the shared device
            // path.
            Request request = await this.cloudBridgeRequestBuilder.BuildDeleteDeviceConfigurationRequestAsync(new DeleteDeviceDto(serialNumber));

            return await this.cloudBridgeHttpClient.SendAsync(request, HttpStatusCode.OK, ct);
        }

        public async Task<Response> UpdateAccessTokenAsync(AccessTokenDto accessToken, CancellationToken ct)
        {
            Parameter.RequiresNotNull(accessToken);
            // The token is posted to /api/token, wrapped in an object under the "token" key.
            Request request = await this.cloudBridgeRequestBuilder.BuildUpdateAccessTokenRequestAsync(accessToken);

            return await this.cloudBridgeHttpClient.SendAsync(request, HttpStatusCode.OK, ct);
        }
    }
}

/*
 * Turns cloud bridge DTOs into Request objects. Each payload is serialized to JSON with the
 * injected serializer, and each URI is the address currently in the address store plus a fixed
 * path. The device list, add and delete requests share /api/device and differ only in HTTP method
 * and body. Configuration requests use /api/config, and token requests use /api/token.
 */
namespace NorraRia.CloudBridge.Configuration.Private {

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net.Http;
    using System.Threading.Tasks;

    using NorraRia.Common;

    internal class CloudBridgeRequestBuilder : ICloudBridgeRequestBuilder {

        private readonly IJsonSerializer jsonSerializer;
        private readonly ICloudBridgeAddressStore cloudBridgeAddressStore;

        public CloudBridgeRequestBuilder(IJsonSerializer jsonSerializer, ICloudBridgeAddressStore cloudBridgeAddressStore) {
            this.jsonSerializer = jsonSerializer;
            this.cloudBridgeAddressStore = cloudBridgeAddressStore;
        }

        public async Task<Request> BuildSetConfigurationRequestAsync(CloudBridgeConfigurationDto dto) {

            string payload = this.jsonSerializer.SerializeObject(dto);
            
            return new Request(await GetConfigUriAsync().ConfigureAwait(false), HttpMethod.Post, payload);
        }

        public async Task<Request> BuildGetDeviceConfigurationRequestAsync() {
            // The GET carries an empty body rather than a serialized object.
            return new Request(await GetDeviceUriAsync(), HttpMethod.Get, "");
        }

        public async Task<Request> BuildAddDeviceConfigurationRequestAsync(DeviceConfigurationDto config) {

            string payload = this.jsonSerializer.SerializeObject(config);

            return new Request(await GetDeviceUriAsync(), HttpMethod.Post, payload);
        }

        public async Task<Request> BuildDeleteDeviceConfigurationRequestAsync(DeleteDeviceDto deleteDeviceDto) {

            string payload = this.jsonSerializer.SerializeObject(deleteDeviceDto);

            // The DELETE sends the serial number as a JSON body, because the path carries no
            // device identifier.
            return new Request(await GetDeviceUriAsync(), HttpMethod.Delete, payload);
        }

        public async Task<Request> BuildUpdateAccessTokenRequestAsync(AccessTokenDto accessToken) {

            string payload = this.jsonSerializer.SerializeObject(accessToken);

            return new Request(await GetAccessTokenUriAsync(), HttpMethod.Post, payload);
        }

        private async Task<Uri> GetConfigUriAsync() {
            // The leading slash makes the path absolute, so any path on the stored base is
            // dropped. For example, a base whose path is /x/ still yields /api/config on the same
            // host and port.
            return new Uri(await cloudBridgeAddressStore.GetAsync(), "/api/config");
        }

        private async Task<Uri> GetDeviceUriAsync() {
            return new Uri(await cloudBridgeAddressStore.GetAsync(), "/api/device");
        }

        private async Task<Uri> GetAccessTokenUriAsync()
        {
            return new Uri(await cloudBridgeAddressStore.GetAsync(), "/api/token");
        }
    }
}

/*
 * Performs one long poll against the cloud bridge. It builds the /api/longpoll address from the
 * address store, lets the long-polling HTTP client wait on it, and returns that client's true or
 * false result.
 */
using NorraRia.CloudBridge.Net;

namespace NorraRia.CloudBridge.Configuration.Private {

    using System;
    using System.Threading;
    using System.Threading.Tasks;

    internal class CloudBridgeLongPollingClient : ICloudBridgeLongPollingClient {

        private readonly ILongPollingHttpClient longPollingHttpClient;
        private readonly ICloudBridgeAddressStore cloudBridgeAddressStore;

        public CloudBridgeLongPollingClient(ILongPollingHttpClient longPollingHttpClient, ICloudBridgeAddressStore cloudBridgeAddressStore) {
            this.longPollingHttpClient = longPollingHttpClient;
            this.cloudBridgeAddressStore = cloudBridgeAddressStore;
        }

        public async Task<bool> PollAsync(CancellationToken ct) {
            return await this.longPollingHttpClient.GetAsync(await GetUriAsync(), ct);
        }

        /// <summary>
        /// The address store is read on every poll, so a newly stored address is used from the next
        /// poll on.
        /// </summary>
        private async Task<Uri> GetUriAsync() {
            return new Uri(await cloudBridgeAddressStore.GetAsync(), "/api/longpoll");
        }
    }
}

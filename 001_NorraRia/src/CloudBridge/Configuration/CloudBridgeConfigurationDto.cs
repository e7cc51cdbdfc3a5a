/*
 * Immutable JSON body for the cloud bridge configuration request. CloudBridgeClient builds it from
 * four strings, and CloudBridgeRequestBuilder serializes it for the POST to /api/config. The two
 * server addresses must be non-blank, while the proxy and the environment are optional.
 */
namespace NorraRia.CloudBridge.Configuration {

    using System;
    using System.Globalization;

    using Telvonex.Core.Contracts;

    using Newtonsoft.Json;

    [JsonObject]
    internal class CloudBridgeConfigurationDto {

        public CloudBridgeConfigurationDto(string exchangeServerAddress, string vapixServerAddress, string proxyAddress, string connectEnvironment) {

            Parameter.RequiresNotNullOrWhiteSpace(exchangeServerAddress);
            Parameter.RequiresNotNullOrWhiteSpace(vapixServerAddress);

            ExchangeServerAddress = exchangeServerAddress;
            VapixServerAddress = vapixServerAddress;
            ConnectEnvironment = connectEnvironment;

            // A blank proxy becomes null, so NullValueHandling.Ignore leaves the "proxyAddr" key
            // out of the JSON instead of sending it empty.
            ProxyAddress = string.IsNullOrWhiteSpace(proxyAddress) ? null : proxyAddress;
        }

        [JsonProperty("p2pServerAddr", Required = Required.Always)]
        public string ExchangeServerAddress { get; }

        [JsonProperty("vapixServerAddr", Required = Required.Always)]
        public string VapixServerAddress { get; }

        [JsonProperty("environmentType")]
        public string ConnectEnvironment { get; }

        [JsonProperty("proxyAddr", NullValueHandling = NullValueHandling.Ignore)]
        public string ProxyAddress { get; }

        public override string ToString() {
            // Used for logging. A null environment is shown as "default", and a null proxy prints
            // as empty text.
            return string.Format(CultureInfo.InvariantCulture, "P2P Exchange Server: {0}, Vapix: {1}, Proxy: {2}, Environment: {3}",
                this.ExchangeServerAddress,
                this.VapixServerAddress,
                this.ProxyAddress,
                this.ConnectEnvironment ?? "default");
        }
    }
}

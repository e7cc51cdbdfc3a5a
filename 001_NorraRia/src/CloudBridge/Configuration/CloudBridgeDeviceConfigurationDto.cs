/*
 * Wraps the device list returned by GET /api/device under the required "devices" key. Json.NET
 * rejects a reply where that key is missing or null, but it accepts an empty array.
 */
namespace NorraRia.CloudBridge.Configuration {

    using System.Collections.Generic;

    using Newtonsoft.Json;

    [JsonObject]
    public class CloudBridgeDeviceConfigurationDto {

        public CloudBridgeDeviceConfigurationDto(IReadOnlyList<CloudBridgeDeviceConfigurationResponseDto> deviceConfigurations) {
            DeviceConfigurations = deviceConfigurations;
        }

        [JsonProperty("devices", Required = Required.Always)]
        public IReadOnlyList<CloudBridgeDeviceConfigurationResponseDto> DeviceConfigurations { get; }
    }
}

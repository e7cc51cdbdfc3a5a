/*
 * Body of the DELETE request to /api/device, naming the device to remove under "serialID".
 */
namespace NorraRia.CloudBridge.Configuration {

    using Newtonsoft.Json;

    public class DeleteDeviceDto {

        public DeleteDeviceDto(string serialNumber) {
            SerialNumber = serialNumber;
        }

        [JsonProperty("serialID", Required = Required.Always)]
        public string SerialNumber { get; }
    }
}

/*
 * Body that CloudBridgeRequestBuilder posts to /api/device to add a device, with five required
 * keys. It uses the same "serialID", "deviceID" and "folderID" names as the device list entries.
 * It sends a CommunicationMode under "comMode", where the list reports a CommunicationModeStatus
 * under "status".
 */
namespace NorraRia.CloudBridge.Configuration {

    using Newtonsoft.Json;

    public class DeviceConfigurationDto {

        public DeviceConfigurationDto(string agentId, string serialNumber, string deviceId, string folderId, CommunicationMode communicationMode) {
            AgentId = agentId;
            SerialNumber = serialNumber;
            DeviceId = deviceId;
            FolderId = folderId;
            CommunicationMode = communicationMode;
        }

        [JsonProperty("agentID", Required = Required.Always)]
        public string AgentId { get; }

        [JsonProperty("serialID", Required = Required.Always)]
        public string SerialNumber { get; }

        [JsonProperty("deviceID", Required = Required.Always)]
        public string DeviceId { get; }

        [JsonProperty("folderID", Required = Required.Always)]
        public string FolderId { get; }

        [JsonProperty("comMode", Required = Required.Always)]
        public CommunicationMode CommunicationMode { get; }
    }
}

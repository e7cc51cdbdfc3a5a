/*
 * Describes one entry in the device list reply: its identifiers, its port, its communication
 * status, the hole-punch and P2P error texts and counters, and the EnforcedTurn flag. All
 * properties are getter-only, so values are set only through the constructor.
 */
namespace NorraRia.CloudBridge.Configuration {

    using Newtonsoft.Json;

    [JsonObject]
    public class CloudBridgeDeviceConfigurationResponseDto {

        /// <summary>
        /// Takes every field by position. The serialId parameter fills SerialNumber, and
        /// communicationModeStatus fills CommunicationModeStatus.
        /// </summary>
        public CloudBridgeDeviceConfigurationResponseDto(string serialId, string deviceId, string folderId, uint port, CommunicationModeStatus communicationModeStatus, string holepunchError, int holepunchSuccessCounter, int holepunchErrorCounter, string p2PError, int p2PErrorsCounter, bool enforcedTurn, Protocol? protocol) {
            this.SerialNumber = serialId;
            this.DeviceId = deviceId;
            this.FolderId = folderId;
            this.Port = port;
            this.CommunicationModeStatus = communicationModeStatus;
            this.HolepunchError = holepunchError;
            this.HolepunchSuccessCounter = holepunchSuccessCounter;
            this.HolepunchErrorCounter = holepunchErrorCounter;
            this.P2PError = p2PError;
            this.P2PErrorsCounter = p2PErrorsCounter;
            this.EnforcedTurn = enforcedTurn;
            this.Protocol = protocol;
        }

        /// <summary>
        /// Each key marked Required.Always must be present and non-null when Json.NET reads the
        /// entry. Otherwise reading the whole device list reply fails.
        /// </summary>
        [JsonProperty("serialID", Required = Required.Always)]
        public string SerialNumber { get; }

        [JsonProperty("deviceID", Required = Required.Always)]
        public string DeviceId { get; }

        [JsonProperty("folderID", Required = Required.Always)]
        public string FolderId { get; }

        [JsonProperty("port", Required = Required.Always)]
        public uint Port { get; }

        [JsonProperty("status", Required = Required.Always)]
        public CommunicationModeStatus CommunicationModeStatus { get; }

        /// <summary>
        /// The error text is a required non-null string, so an entry with no error must still send
        /// the key, for example as an empty string.
        /// </summary>
        [JsonProperty("holepunchError", Required = Required.Always)]
        public string HolepunchError { get; }

        [JsonProperty("holepunchSuccessCounter", Required = Required.Always)]
        public int HolepunchSuccessCounter { get; }

        [JsonProperty("holepunchErrorCounter", Required = Required.Always)]
        public int HolepunchErrorCounter { get; }

        [JsonProperty("p2pError", Required = Required.Always)]
        public string P2PError { get; }

        [JsonProperty("p2pErrorsCounter", Required = Required.Always)]
        public int P2PErrorsCounter { get; }

        [JsonProperty("enforcedTurn", Required = Required.Always)]
        public bool EnforcedTurn { get; }

        /// <summary>
        /// Unlike the other keys, AllowNull lets "protocol" be null, which maps to a null
        /// Protocol?. The key itself must still be present.
        /// </summary>
        [JsonProperty("protocol", Required = Required.AllowNull)]
        public Protocol? Protocol { get; }
    }
}

/*
 * Carries one device as read from the device service: its identity, naming, network and
 * video-provider settings, the agent and folder it belongs to, and its maintenance state. All
 * values are set once through the constructor and exposed as get-only properties. Json.NET
 * attributes map each property to its JSON key and mark which keys must be present.
 */
using NorraRia.Common;
using Newtonsoft.Json;

namespace NorraRia.Devices
{
   
    [JsonObject]
    public class DeviceDto
    {       
        /// <summary>
        /// Json.NET fills the get-only properties through this constructor by pairing each
        /// parameter with the property of the same name, so the key chosen by that property's
        /// attribute still applies; for example, the value under communicationAgent reaches
        /// agentId.
        /// </summary>
        public DeviceDto(string id, string serialNumber, string name, string model, string deviceType, string address, string firmwareVersion,
            string videoSourceProvider, string recordedVideoProvider, int? videoSourceCount, string certificateThumbprint, TiltOrientation? tiltOrientation,
            NetworkStatus networkStatus, ReferenceDto agentId, ReferenceDto folderId, MaintenanceDto maintenance)
        {
            Id = id;
            SerialNumber = serialNumber;
            Name = name;
            Model = model;
            DeviceType = deviceType;
            Address = address;
            FirmwareVersion = firmwareVersion;
            VideoSourceProvider = videoSourceProvider;
            RecordedVideoProvider = recordedVideoProvider;
            VideoSourceCount = videoSourceCount;
            CertificateThumbprint = certificateThumbprint;
            TiltOrientation = tiltOrientation;
            NetworkStatus = networkStatus;
            AgentId = agentId;
            FolderId = folderId;
            Maintenance = maintenance;
        }

        /// <summary>
        /// Required.Always makes reading fail when id is missing or null, and serializing fail when
        /// Id is null; the same rule holds for SerialNumber, Name, and the agent and folder
        /// references.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string Id { get; }

        [JsonProperty(Required = Required.Always)]
        public string SerialNumber { get; }
        
        [JsonProperty(Required = Required.Always)]
        public string Name { get; }

        public string Model { get; }

        [JsonProperty(PropertyName = "type")]
        public string DeviceType { get;}

        public string Address { get; }
        public string FirmwareVersion { get; }

        [JsonProperty(PropertyName = "videoSourceProvider")]
        public string VideoSourceProvider { get; }

        [JsonProperty(PropertyName = "recordedVideoProvider")]
        public string RecordedVideoProvider { get; }

        [JsonProperty(PropertyName = "videoSourceCount")]
        public int? VideoSourceCount { get; }

        [JsonProperty(PropertyName = "certificateThumbprint")]
        public string CertificateThumbprint { get; }

        [JsonProperty(PropertyName = "tiltOrientation")]
        public TiltOrientation? TiltOrientation { get; }
        
        [JsonProperty("networkStatus")]
        public NetworkStatus NetworkStatus { get; }

        [JsonProperty("communicationAgent", Required = Required.Always)]
        public ReferenceDto AgentId { get; }

        [JsonProperty("folder", Required = Required.Always)]
        public ReferenceDto FolderId { get; }

        public MaintenanceDto Maintenance { get; }
    }
}

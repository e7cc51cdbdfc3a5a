/*
 * Holds one event topic of a device as the device service returns it: the topic's identifier
 * arrives under id and the owning device under device, and all three keys must be present and
 * non-null.
 */
using NorraRia.Common;
using Newtonsoft.Json;

namespace NorraRia.Devices
{
    [JsonObject]
    public class DeviceTopicsResponseDto
    {
        public DeviceTopicsResponseDto(ReferenceDto deviceId, string topicId, string topic)
        {
            DeviceId = deviceId;
            TopicId = topicId;
            Topic = topic;
        }

        [JsonProperty("device", Required = Required.Always)]
        public ReferenceDto DeviceId { get; }

        [JsonProperty("id", Required = Required.Always)]
        public string TopicId { get; }

        [JsonProperty(Required = Required.Always)]
        public string Topic { get; }
    }
}

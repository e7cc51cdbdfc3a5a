/*
 * Body for adding an event topic to a device; it holds only the topic string, which must be
 * non-null.
 */
using Newtonsoft.Json;

namespace NorraRia.Devices.Private
{
    [JsonObject]
    internal class DeviceTopicToAddRequestDto
    {
        public DeviceTopicToAddRequestDto(string topic)
        {
            Topic = topic;
        }

        [JsonProperty(Required = Required.Always)]
        public string Topic { get; }
    }
}

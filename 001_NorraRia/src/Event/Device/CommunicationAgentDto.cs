/*
 * Refers to a device's communication agent by id alone; Id is required during deserialization.
 */
using Newtonsoft.Json;

namespace NorraRia.Event.Device
{
    public class CommunicationAgentDto
    {
        public CommunicationAgentDto(string id)
        {
            Id = id;
        }

        [JsonProperty(Required = Required.Always)]
        public string Id { get; }
    }
}

/*
 * Immutable JSON result of claiming a communication agent, holding an id and a name that must both
 * appear whenever it is deserialized.
 */
using Newtonsoft.Json;

namespace NorraRia.Communication.CommunicationAgents
{
    [JsonObject]
    public class AgentClaimDto
    {
        public AgentClaimDto(string id, string name)
        {
            Id = id;
            Name = name;
        }

        [JsonProperty(Required = Required.Always)]
        public string Id { get; }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; }
    }
}

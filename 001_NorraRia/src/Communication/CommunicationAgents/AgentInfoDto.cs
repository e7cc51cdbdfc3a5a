/*
 * Immutable description of one communication agent as listed for a folder. Only Id must be present
 * in the JSON; a missing name, type or network status is left at its default.
 */
using NorraRia.Common;
using Newtonsoft.Json;

namespace NorraRia.Communication.CommunicationAgents
{
    [JsonObject]
    public class AgentInfoDto
    {
        public AgentInfoDto(string id, string name, string type, NetworkStatus networkStatus)
        {
            Id = id;
            Name = name;
            AgentType = type;
            NetworkStatus = networkStatus;
        }

        [JsonProperty(Required = Required.Always)]
        public string Id { get; }
        public string Name { get; }

        /// <summary>
        /// Bound to the JSON key "type" rather than to the property name.
        /// </summary>
        [JsonProperty("type")]
        public string AgentType { get; }
        public NetworkStatus NetworkStatus { get; }
    }
}

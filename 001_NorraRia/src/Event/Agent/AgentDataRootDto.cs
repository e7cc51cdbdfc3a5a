/*
 * Wraps the agent record under a single required CommunicationAgent property of the event payload.
 */
using Newtonsoft.Json;

namespace NorraRia.Event.Agent
{
    [JsonObject]
    public class AgentDataRootDto
    {
        public AgentDataRootDto(AgentDataDto communicationAgent)
        {
            CommunicationAgent = communicationAgent;
        }

        [JsonProperty(Required = Required.Always)]
        public AgentDataDto CommunicationAgent { get; }
    }
}

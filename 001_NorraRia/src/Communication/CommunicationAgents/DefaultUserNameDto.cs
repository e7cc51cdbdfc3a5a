/*
 * Immutable JSON payload carrying a single user name, which must be present whenever it is
 * deserialized.
 */
using Newtonsoft.Json;

namespace NorraRia.Communication.CommunicationAgents
{
    [JsonObject]
    public class DefaultUserNameDto
    {
        public DefaultUserNameDto(string userName)
        {
            UserName = userName;
        }

        [JsonProperty(Required = Required.Always)]
        public string UserName { get; }
    }
}

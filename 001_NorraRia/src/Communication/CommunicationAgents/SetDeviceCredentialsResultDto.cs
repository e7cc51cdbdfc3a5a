/*
 * Immutable result reporting whether device credentials work. The flag must appear in the JSON, or
 * deserialization fails.
 */
using Newtonsoft.Json;

namespace NorraRia.Communication.CommunicationAgents
{
    [JsonObject]
    public class SetDeviceCredentialsResultDto
    {
        public SetDeviceCredentialsResultDto(bool credentialsWork)
        {
            CredentialsWork = credentialsWork;
        }

        [JsonProperty(Required = Required.Always)]
        public bool CredentialsWork { get; }
    }
}

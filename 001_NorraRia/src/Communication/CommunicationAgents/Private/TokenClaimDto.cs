/*
 * Immutable claim body that pairs the required agent token with a reference to the folder the
 * claimed agent is placed in.
 */
using NorraRia.Common;
using Newtonsoft.Json;

namespace NorraRia.Communication.CommunicationAgents.Private
{
    [JsonObject]
    internal class TokenClaimDto
    {
        public TokenClaimDto(string token, ReferenceDto folder)
        {
            Token = token;
            Folder = folder;
        }

        [JsonProperty(Required = Required.Always)]
        public string Token { get; }

        public ReferenceDto Folder { get; }
    }
}

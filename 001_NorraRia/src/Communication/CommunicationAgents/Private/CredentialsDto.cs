/*
 * Immutable credentials posted as JSON when setting default or per-device agent credentials.
 * Username and password are marked Always, so they must be present and non-null. The address is
 * optional and defaults to null.
 */
using Newtonsoft.Json;

namespace NorraRia.Communication.CommunicationAgents.Private
{
    internal class CredentialsDto
    {
        public CredentialsDto(string username, string password, string address = null)
        {
            Username = username;
            Password = password;
            Address = address;
        }

        [JsonProperty(Required = Required.Always)]
        public string Username { get; }

        [JsonProperty(Required = Required.Always)]
        public string Password { get; }

        [JsonProperty]
        public string Address { get; }
    }
}

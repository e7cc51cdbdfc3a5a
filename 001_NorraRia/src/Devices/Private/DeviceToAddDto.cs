/*
 * Body for registering a new device: serial number, name, address, login credentials and an
 * optional agent reference. The properties are internal, and their JsonProperty attributes are
 * what make Json.NET serialize them at all.
 */
using NorraRia.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NorraRia.Devices.Private
{
    [JsonObject]
    internal class DeviceToAddDto
    {
        public DeviceToAddDto(string serialNumber, string name, string address, string username, string password, ReferenceDto agentId)
        {
            SerialNumber = serialNumber;
            Name = name;
            Address = address;
            Username = username;
            Password = password;
            AgentId = agentId;
        }

        [JsonProperty(Required = Required.Always)]
        internal string SerialNumber { get; }

        [JsonProperty(Required = Required.Always)]
        internal string Name { get; }

        /// <summary>
        /// AllowNull lets Address be null but still requires the key, unlike the Always fields,
        /// which also reject null.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)] 
        internal string Address { get; }

        [JsonProperty(Required = Required.Always)]
        internal string Username { get; }

        [JsonProperty(Required = Required.Always)]
        internal string Password { get; }

        [JsonProperty("agent")]
        internal ReferenceDto AgentId { get; }
    }
}

/*
 * Agent network status written as JSON strings from EnumMember values; Unknown, the zero value,
 * has none and is written by its name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace NorraRia.Communication.CommunicationAgents
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AgentNetworkStatus
    {
        Unknown = 0,

        [EnumMember(Value = "disconnected")]
        Disconnected = 1,

        [EnumMember(Value = "connected")]
        Connected = 2
    }
}

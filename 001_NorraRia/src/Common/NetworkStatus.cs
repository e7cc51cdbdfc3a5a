/*
 * Network status written as JSON strings from EnumMember values, such as connected; Unknown has no
 * EnumMember value and is written by its name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace NorraRia.Common
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum NetworkStatus
    {
        Unknown = 0,

        [EnumMember(Value = "disconnected")]
        Disconnected = 1,

        [EnumMember(Value = "connected")]
        Connected = 2,

        [EnumMember(Value = "agentDisconnected")]
        AgentDisconnected = 3
    }
}

/*
 * Communication modes sent as JSON strings; each EnumMember value sets the wire text, so P2P is
 * written as p2p and Turn as turn.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace NorraRia.CloudBridge.Configuration
{
    /// <summary>
    /// The true argument asks the converter for camel-case text for any name that has no EnumMember
    /// value.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter), new object[]{ true })]
    public enum CommunicationMode
    {
        [EnumMember(Value = "auto")]
        [JsonProperty("auto")]
        Auto,

        [EnumMember(Value = "p2p")]
        [JsonProperty("p2p")]
        P2P,

        [EnumMember(Value = "turn")]
        [JsonProperty("turn")]
        Turn
    }
}

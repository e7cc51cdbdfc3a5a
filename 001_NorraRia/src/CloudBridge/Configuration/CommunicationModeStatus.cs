/*
 * Reported state of the communication mode, serialized through a string enum converter set to
 * camel-case text, so for example Stopped is written as stopped.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NorraRia.CloudBridge.Configuration
{
    [JsonConverter(typeof(StringEnumConverter), new object[]{ true })]
    public enum CommunicationModeStatus
    {
        [JsonProperty("evaluating")]
        Evaluating,

        [JsonProperty("p2p")]
        P2P,

        [JsonProperty("p2plocal")]
        P2PLocal,

        [JsonProperty("turn")]
        Turn,

        [JsonProperty("stopped")]
        Stopped,

        [JsonProperty("faulted")]
        Faulted
    }
}

/*
 * Gives every message a required type and an optional correlation id, named "type" and
 * "correlationId" in JSON.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages
{
    internal interface IMessage
    {
        /// <summary>
        /// JsonRequired makes Json.NET reject a message whose type is missing or null.
        /// </summary>
        [JsonProperty("type")]
        [JsonRequired]
        string Type { get; }

        [JsonProperty("correlationId")]
        string CorrelationId { get; }

    }
}

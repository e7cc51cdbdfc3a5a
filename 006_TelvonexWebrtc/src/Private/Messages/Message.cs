/*
 * The base of top-level signaling messages. Type is Required.Always, and a null correlationId is
 * stored as an empty string, so CorrelationId is never null.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages
{
    internal abstract class Message : IMessage
    {
        protected Message(string type, string correlationId = null)
        {
            Type = type;
            CorrelationId = correlationId ?? string.Empty;
        }

        [JsonProperty("type", Required = Required.Always)]
        public string Type { get; }

        [JsonProperty("correlationId")]
        public string CorrelationId { get; }
    }
}

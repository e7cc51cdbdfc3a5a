/*
 * The hello message from the signaling server, parsed when type is hello. A missing id or
 * correlationId becomes an empty string.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages
{
    internal sealed class HelloMessage : Message
    {
        public HelloMessage([JsonProperty("id")] string id = null, [JsonProperty("correlationId")] string correlationId = null)
            : base("hello", correlationId)
        {
            Id = id ?? string.Empty;
        }

        [JsonProperty("id")]
        public string Id { get; }
    }
}

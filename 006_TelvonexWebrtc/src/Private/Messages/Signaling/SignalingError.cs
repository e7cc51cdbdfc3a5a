/*
 * The error detail of a signaling event, holding category, source and description strings. Callers
 * reach it through SignalingEventMessage.Data.Error.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.Signaling
{
    internal sealed class SignalingError
    {
        public SignalingError([JsonProperty("category")] string category, [JsonProperty("source")] string source, [JsonProperty("description")] string description)
        {
            Category = category;
            Source = source;
            Description = description;
        }

        [JsonProperty("category")]
        public string Category { get; }

        [JsonProperty("source")]
        public string Source { get; }

        [JsonProperty("description")]
        public string Description { get; }
    }
}

/*
 * A data-channel reply that carries only the shared envelope fields. Json.NET fills them through
 * the annotated constructor because the base properties have no setters.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal sealed class CloseSessionResponse : DataChannelMessage
    {
        public CloseSessionResponse([JsonProperty("method")] string method, [JsonProperty("apiVersion")] string apiVersion,
            [JsonProperty("type")] MessageDataType type, [JsonProperty("context")] string context)
                : base(method, apiVersion, type, context)
        { }
    }
}

/*
 * A data-channel reply with only the shared envelope fields. Json.NET builds it through the
 * annotated constructor because the base properties have no setters.
 */
using Telvonex.Webrtc.Private.Messages;
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal sealed class PongResponse : DataChannelMessage
    {
        public PongResponse([JsonProperty("method")] string method, [JsonProperty("apiVersion")] string apiVersion, 
            [JsonProperty("type")] MessageDataType type, [JsonProperty("context")] string context)
                : base(method, apiVersion, type, context)
        { }
    }
}

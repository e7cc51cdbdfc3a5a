/*
 * Reads the reply to createTunnel through its annotated constructor. The error field holds a
 * DataChannelError, which Json.NET builds only when a details object is present.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal sealed class CreateTunnelResponse : DataChannelMessage
    {
        public CreateTunnelResponse([JsonProperty("method")] string method, [JsonProperty("apiVersion")] string apiVersion,
            [JsonProperty("type")] MessageDataType type, [JsonProperty("context")] string context, [JsonProperty("data")] object data, [JsonProperty("error")] DataChannelError error)
                : base(method, apiVersion, type, context)
        {
            Data = data;
            Error = error;
        }

        /// <summary>
        /// Typed as object, so any JSON shape is accepted without a fixed class.
        /// </summary>
        [JsonProperty("data")]
        public object Data { get; }

        [JsonProperty("error")]
        public DataChannelError Error { get; }
    }
}

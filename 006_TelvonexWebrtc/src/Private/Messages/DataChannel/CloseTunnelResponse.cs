/*
 * A closeTunnel reply whose data payload holds the closeChannel flag. Json.NET reads incoming
 * replies through the annotated constructor, and CreateFrom builds outgoing ones.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal sealed class CloseTunnelResponse : DataChannelMessage
    {
        public CloseTunnelResponse([JsonProperty("method")] string method, [JsonProperty("apiVersion")] string apiVersion,
            [JsonProperty("type")] MessageDataType type, [JsonProperty("context")] string context, [JsonProperty("data")] CloseTunnelResponseData data)
                : base(method, apiVersion, type, context)
        {
            Data = data;
        }

        [JsonProperty("data")]
        public CloseTunnelResponseData Data { get; }

        /// <summary>
        /// Reuses the caller-supplied context so the reply carries its request's context value.
        /// Method, version and type are fixed to closeTunnel, 1.0 and Response, and closeChannel
        /// defaults to false.
        /// </summary>
        public static CloseTunnelResponse CreateFrom(string context, bool closeChannel = false)
        {
            return new CloseTunnelResponse("closeTunnel", "1.0", MessageDataType.Response, context, new CloseTunnelResponseData
            {
                CloseChannel = closeChannel
            });
        }
    }
}

/*
 * The params payload of a closeTunnel request, serialized as code, message and closeChannel. All
 * three are settable and start at their type defaults.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal sealed class CloseTunnelRequestParams
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("closeChannel")]
        public bool CloseChannel { get; set; }
    }
}

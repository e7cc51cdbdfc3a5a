/*
 * The data payload of a closeTunnel reply, holding only the closeChannel flag.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal sealed class CloseTunnelResponseData
    {
        [JsonProperty("closeChannel")]
        public bool CloseChannel { get; set; }
    }
}

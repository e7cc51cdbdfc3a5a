/*
 * The params of createTunnel: a tunnel type string and an optional port. Port is nullable so HTTP
 * requests can leave it unset.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal sealed class CreateTunnelRequestParams
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("port")]
        public int? Port { get; set; }
    }
}

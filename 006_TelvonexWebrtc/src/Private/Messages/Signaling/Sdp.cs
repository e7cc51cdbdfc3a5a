/*
 * The SDP params of setSdpOffer and setSdpAnswer messages: the SDP text and its type. Both are
 * Required.Always, so incomplete payloads fail to parse.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.Signaling
{
    internal sealed class Sdp
    {
        public Sdp([JsonProperty("sdp")] string sdpContent, [JsonProperty("type")] string type)
        {
            SdpContent = sdpContent;
            Type = type;
        }

        [JsonProperty("sdp", Required = Required.Always)]
        public string SdpContent { get; }

        [JsonProperty("type", Required = Required.Always)]
        public string Type { get; }
    }
}

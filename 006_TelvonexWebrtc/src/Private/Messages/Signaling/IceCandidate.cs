/*
 * The ICE candidate params of an addIceCandidate message: the candidate line, the m-line index and
 * the media id. SdpMLineIndex is a plain int, so a missing value becomes 0.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.Signaling
{
    internal sealed class IceCandidate
    {
        public IceCandidate(
            [JsonProperty("candidate")] string candidate,
            [JsonProperty("sdpMLineIndex")] int sdpMLineIndex,
            [JsonProperty("sdpMid")] string sdpMid)
        {
            Candidate = candidate;
            SdpMLineIndex = sdpMLineIndex;
            SdpMid = sdpMid;
        }

        [JsonProperty("candidate")]
        public string Candidate { get; }

        [JsonProperty("sdpMLineIndex")]
        public int SdpMLineIndex { get; }

        [JsonProperty("sdpMid")]
        public string SdpMid { get; }
    }
}

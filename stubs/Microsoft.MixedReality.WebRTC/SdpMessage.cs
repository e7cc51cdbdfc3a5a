// Stand-in for Microsoft.MixedReality.WebRTC (not served on NuGet): session descriptions and ICE
// candidates as exchanged through signaling, and the connection states a peer reports.
namespace Microsoft.MixedReality.WebRTC
{
    public enum SdpMessageType
    {
        Offer,
        Answer
    }

    public enum IceConnectionState
    {
        Checking,
        Connected,
        Failed,
        Closed
    }

    public enum IceGatheringState
    {
        Gathering,
        Complete
    }

    public class SdpMessage
    {
        public SdpMessageType Type { get; set; }

        public string Content { get; set; }
    }

    public class IceCandidate
    {
        public string Content { get; set; }

        public int SdpMlineIndex { get; set; }

        public string SdpMid { get; set; }
    }
}

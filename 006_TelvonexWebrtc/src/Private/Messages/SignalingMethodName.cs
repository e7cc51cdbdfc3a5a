/*
 * Keeps the signaling method names as string constants, covering SDP offer and answer, ICE
 * candidates and session start.
 */
namespace Telvonex.Webrtc.Private.Messages
{
    internal static class SignalingMethodName
    {
        public const string SetSdpAnswer = "setSdpAnswer";
        public const string SetSdpOffer = "setSdpOffer";
        public const string AddIceCandidate = "addIceCandidate";
        public const string InitSession = "initSession";
    }
}

/*
 * Turns incoming signaling messages into WebRTC library types: an SDP offer or answer, an ICE
 * candidate, or one error string. Each Try method tests the message's runtime type by pattern
 * matching. When the type does not match or the parameters are missing, it returns false and
 * leaves the out value null. Otherwise it builds a new object from the message parameters and
 * returns true.
 */
using Telvonex.Webrtc.Private.Messages;
using Telvonex.Webrtc.Private.Messages.Signaling;
using Microsoft.MixedReality.WebRTC;
using System;
using IceCandidate = Microsoft.MixedReality.WebRTC.IceCandidate;

namespace Telvonex.Webrtc.Private.ExtensionMethods
{
    internal static class SignalingMessageExtensionMethods
    {
        public static bool TryGetSdpMessage(
            this ISignalingMessage response,
            out SdpMessage message)
        {
            message = null;

            if (response is ISignalingResponseMessage<Sdp> sdpResponse)
            {
                var sdp = sdpResponse.MessageData?.Parameters;
                if (sdp == null) return false;

                // The type is compared ignoring case, so "Offer" and "OFFER" both count as an
                // offer; any other value, including null, becomes an Answer.
                var isOffer = string.Equals(sdp.Type, "offer", StringComparison.OrdinalIgnoreCase);
                message = new SdpMessage()
                {
                    Type = isOffer ? SdpMessageType.Offer : SdpMessageType.Answer,
                    Content = sdpResponse.MessageData.Parameters.SdpContent
                };
            }
            return message != null;
        }

        public static bool TryGetIceCandidate(
            this ISignalingMessage response,
            out IceCandidate iceCandidate)
        {
            iceCandidate = null;

            if (response is ISignalingResponseMessage<Messages.Signaling.IceCandidate> candidateResponse)
            {
                var parameters = candidateResponse.MessageData?.Parameters;
                if (parameters == null) return false;

                // A null or empty SdpMid is replaced by "application0", so the built candidate
                // always has a media id; SdpMlineIndex is copied as it is.
                iceCandidate = new IceCandidate()
                {
                    Content = parameters.Candidate,
                    SdpMlineIndex = parameters.SdpMLineIndex,
                    SdpMid = string.IsNullOrEmpty(parameters.SdpMid) ? "application0" : parameters.SdpMid
                };
            }

            return iceCandidate != null;
        }

        public static bool TryGetErrorMessage(this ISignalingMessage message, out string errorMessage)
        {
            // An event message with an error is checked before a response error, and its text is
            // built as category, colon, source, dash, description.
            if (message is SignalingEventMessage eventMessage
                && eventMessage.Data.Error != null)
            {
                errorMessage = $"{eventMessage.Data?.Error?.Category}: {eventMessage.Data?.Error?.Source} - {eventMessage.Data?.Error?.Description}";
                return true;
            }
            else if(message is ISignalingResponseMessage responseMessage
                && responseMessage.GetDataError(out var dataError))
            {
                // A response reports its error through GetDataError, and the text becomes the
                // code, a colon and the message.
                errorMessage = $"{dataError.Code}: {dataError.Message}";
                return true;
            }

            errorMessage = null;
            return false;
        }
    }
}

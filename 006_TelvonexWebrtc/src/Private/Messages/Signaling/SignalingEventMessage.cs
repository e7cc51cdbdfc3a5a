/*
 * A signaling message whose data block holds an error rather than method params. The parser picks
 * it when data has no method and its type is Event.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.Signaling
{
    internal sealed class SignalingEventMessage : Message, ISignalingMessage
    {
        public SignalingEventMessage([JsonProperty("targetId")] string targetId, [JsonProperty("data")] ErrorMessageData data, [JsonProperty("correlationId")] string correlationId = null)
            : base("signaling", correlationId)
        {
            TargetId = targetId;
            Data = data;
        }

        public ErrorMessageData Data { get; }

        public string TargetId { get; }
    }
}

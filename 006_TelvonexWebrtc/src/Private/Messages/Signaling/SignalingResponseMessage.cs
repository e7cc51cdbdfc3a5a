/*
 * An incoming signaling message whose params are typed by TParams, which the parser chooses from
 * the data block's method.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.Signaling
{
    internal sealed class SignalingResponseMessage<TParams> : Message, ISignalingResponseMessage<TParams>
    {
        public SignalingResponseMessage([JsonProperty("targetId")] string targetId, [JsonProperty("data")] MessageData<TParams> data, [JsonProperty("correlationId")] string correlationId = null)
            : base("signaling", correlationId)
        {
            TargetId = targetId;
            MessageData = data;
        }

        public MessageData<TParams> MessageData { get; }

        public string TargetId { get; }

        /// <summary>
        /// Returns true with the error when the data block has one. A missing data block gives
        /// false and null instead of throwing.
        /// </summary>
        public bool GetDataError(out MessageDataError dataError)
        {
            dataError = MessageData?.Error;
            return dataError != null;
        }
    }
}

/*
 * An error reported inside a MessageData block as a numeric code and a message.
 * SignalingResponseMessage.GetDataError hands it to callers.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages
{
    internal sealed class MessageDataError
    {
        public MessageDataError([JsonProperty("code")] int code, [JsonProperty("message")] string message)
        {
            Code = code;
            Message = message;
        }

        [JsonProperty("code")]
        public int Code { get; }

        [JsonProperty("message")]
        public string Message { get; }
    }
}

/*
 * The data block of a signaling event, carrying a SignalingError. Only the constructor parameters
 * have JSON names, so writing this object back out would use the C# property names.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.Signaling
{
    internal sealed class ErrorMessageData
    {
        public ErrorMessageData([JsonProperty("apiVersion")] string apiVersion, [JsonProperty("type")] MessageDataType type, [JsonProperty("sessionId")] string sessionId, [JsonProperty("error")] SignalingError error)
        {
            ApiVersion = apiVersion;
            Type = type;
            SessionId = sessionId;
            Error = error;
        }

        public string ApiVersion { get; }

        public MessageDataType Type { get; }

        public string SessionId { get; }

        public SignalingError Error { get; }
    }
}

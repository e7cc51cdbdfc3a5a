/*
 * The top-level error message from the signaling server, which the parser picks when the type
 * field is error.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages
{
    internal sealed class ErrorResponseMessage : Message
    {
        /// <summary>
        /// The base type is fixed to error regardless of the JSON. Reason and code are
        /// Required.Always, so Json.NET rejects a message missing either one.
        /// </summary>
        public ErrorResponseMessage([JsonProperty("reason")] string reason, [JsonProperty("code")] string code,
            [JsonProperty("clientId")] string clientId = null,
            [JsonProperty("targetId")] string targetId = null,
            [JsonProperty("correlationId")] string correlationId = null)
                : base("error", correlationId)
        {
            Reason = reason;
            Code = code;
            // A missing clientId or targetId becomes an empty string. A missing correlationId
            // becomes empty in the base constructor.
            ClientId = clientId ?? string.Empty;
            TargetId = targetId ?? string.Empty;
        }

        [JsonProperty("reason", Required = Required.Always)]
        public string Reason { get; }

        [JsonProperty("code", Required = Required.Always)]
        public string Code { get; }

        [JsonProperty("clientId")]
        public string ClientId { get; }

        [JsonProperty("targetId")]
        public string TargetId { get; }
    }
}

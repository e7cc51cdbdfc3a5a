/*
 * Builds an outgoing initSession request for the signaling server. CreateFrom takes the target's
 * id and organization, an access token, a session id and a session type. It wraps a SessionRequest
 * in a MessageData block, which gets a fresh GUID context.
 */
using Telvonex.Webrtc.Private.Messages;
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.InitSession
{
    internal sealed class InitSessionRequestMessage : Message
    {
        /// <summary>
        /// The constructor is private, so CreateFrom is the only way to build this message. Its
        /// four serialized properties are Required.Always.
        /// </summary>
        private InitSessionRequestMessage(string targetId, string orgId, string accessToken, MessageData<SessionRequest> messageData, string correlationId = null)
            : base("initSession", correlationId)
        {
            TargetId = targetId;
            OrganizationId = orgId;
            AccessToken = accessToken;
            MessageData = messageData;
        }

        [JsonProperty("data", Required = Required.Always)]
        public MessageData<SessionRequest> MessageData { get; }

        [JsonProperty("targetId", Required = Required.Always)]
        public string TargetId { get; }

        [JsonProperty("orgId", Required = Required.Always)]
        public string OrganizationId { get; }

        [JsonProperty("accessToken", Required = Required.Always)]
        public string AccessToken { get; }

        public static InitSessionRequestMessage CreateFrom(Target target, string token, string sessionId, string sessionType)
        {
            // No correlationId is passed, so the base stores an empty string. A null target throws
            // NullReferenceException here.
            return new InitSessionRequestMessage(target.Id, target.OrganizationId, token, MessageData<SessionRequest>.Create(sessionId, "initSession", MessageDataType.Request, new SessionRequest(sessionType)));
        }
    }
}

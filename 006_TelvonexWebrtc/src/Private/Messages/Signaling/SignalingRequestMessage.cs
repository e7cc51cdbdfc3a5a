/*
 * Builds an outgoing signaling message that wraps a MessageData block with the target,
 * organization and access token. CreateFrom copies the target's id and organization, gives the
 * message a fresh GUID correlation id and returns it through the interface.
 */
using Newtonsoft.Json;
using System;

namespace Telvonex.Webrtc.Private.Messages.Signaling
{
    internal sealed class SignalingRequestMessage<TParams> : Message, ISignalingRequestMessage<TParams>
    {
        internal SignalingRequestMessage(MessageData<TParams> messageData, string targetId, string orgId, string accessToken, string correlationId = null)
            : base("signaling", correlationId)
        {
            MessageData = messageData;
            TargetId = targetId;
            OrgId = orgId;
            // Both properties get the same value, and OrganizationId is the one mapped to the
            // orgId JSON name.
            OrganizationId = orgId;
            AccessToken = accessToken;
        }

        [JsonProperty("targetId", Required = Required.Always)]
        public string TargetId { get; }

        public string OrgId { get; }

        [JsonProperty("orgId", Required = Required.Always)]
        public string OrganizationId { get; }

        [JsonProperty("accessToken", Required = Required.Always)]
        public string AccessToken { get; }

        [JsonProperty("data", Required = Required.Always)]
        public MessageData<TParams> MessageData { get; }

        /// <summary>
        /// Unlike InitSessionRequestMessage.CreateFrom, this sets a new GUID correlationId, so each
        /// created request carries its own id.
        /// </summary>
        public static ISignalingRequestMessage<TParams> CreateFrom(Target target, string token, MessageData<TParams> messageData)
        {
            return new SignalingRequestMessage<TParams>(messageData, target.Id, target.OrganizationId, token, Guid.NewGuid().ToString());
        }
    }
}

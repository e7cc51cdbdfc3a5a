/*
 * The reply to initSession, parsed when the top-level type is initSession. Besides target and
 * organization, it carries the TURN and STUN server lists and the session data. These settable
 * properties stay null when they are absent from the JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telvonex.Webrtc.Private.Messages.InitSession
{
    internal sealed class InitSessionResponseMessage : Message
    {
        public InitSessionResponseMessage([JsonProperty("type")] string type, [JsonProperty("correlationId")] string correlationId = null)
            : base(type, correlationId)
        { }

        [JsonProperty("targetId")]
        public string TargetId { get; set; }

        [JsonProperty("orgId")]
        public string OrgId { get; set; }

        [JsonProperty("turnServers")]
        public List<TurnServer> TurnServers { get; set; }

        [JsonProperty("stunServers")]
        public List<StunServer> StunServers { get; set; }

        [JsonProperty("data")]
        public InitSessionData Data { get; set; }
    }
}

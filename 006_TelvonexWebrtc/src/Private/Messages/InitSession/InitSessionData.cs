/*
 * The data block of an initSession reply: the session id and the session request it answers. Both
 * properties are settable after construction.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.InitSession
{
    internal sealed class InitSessionData
    {
        public InitSessionData([JsonProperty("sessionId")] string sessionId, [JsonProperty("sessionRequest")] SessionRequest sessionRequest)
        {
            SessionId = sessionId;
            SessionRequest = sessionRequest;
        }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [JsonProperty("sessionRequest")]
        public SessionRequest SessionRequest { get; set; }
    }
}

/*
 * The requested session type, written as type inside the params of an initSession request. It also
 * appears inside InitSessionData.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.InitSession
{   
    internal sealed class SessionRequest
    {
        public SessionRequest([JsonProperty("type")] string sessionType)
        {
            SessionType = sessionType;
        }

        [JsonProperty("type")]
        public string SessionType { get; }
    }
}

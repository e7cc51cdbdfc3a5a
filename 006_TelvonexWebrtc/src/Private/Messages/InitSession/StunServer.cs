/*
 * A STUN server entry from an initSession reply, holding its list of URLs.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telvonex.Webrtc.Private.Messages.InitSession
{
    internal sealed class StunServer
    {
        [JsonProperty("urls")]
        public List<string> Urls { get; set; }
    }
}

/*
 * A TURN server entry from an initSession reply: a URL list plus the username and password that go
 * with it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telvonex.Webrtc.Private.Messages.InitSession
{
    internal sealed class TurnServer
    {
        [JsonProperty("urls")]
        public List<string> Urls { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}

/*
 * Builds an outgoing createTunnel request for an HTTP tunnel, with version 1.0 and a fresh GUID
 * context.
 */
using Newtonsoft.Json;
using System;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal class CreateHttpTunnelRequest : DataChannelMessage
    {
        public CreateHttpTunnelRequest()
            : base("createTunnel", "1.0", MessageDataType.Request, Guid.NewGuid().ToString())
        { }

        /// <summary>
        /// Port is left null for HTTP. The property is getter-only, but the params object itself
        /// stays mutable.
        /// </summary>
        [JsonProperty("params")]
        public CreateTunnelRequestParams Params { get; } = new CreateTunnelRequestParams
        {
            Type = "HTTP"
        };
    }
}

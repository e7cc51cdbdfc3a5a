/*
 * Builds an outgoing createTunnel request for a TCP tunnel, with version 1.0 and a fresh GUID
 * context.
 */
using Newtonsoft.Json;
using System;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal sealed class CreateTcpTunnelRequest : DataChannelMessage
    {
        public CreateTcpTunnelRequest()
            : base("createTunnel", "1.0", MessageDataType.Request, Guid.NewGuid().ToString())
        { }

        /// <summary>
        /// Port defaults to 80. The property is getter-only, but callers can still change Port on
        /// the params object after construction.
        /// </summary>
        [JsonProperty("params")]
        public CreateTunnelRequestParams Params { get; } = new CreateTunnelRequestParams
        {
            Port = 80,
            Type = "TCP"
        };
    }
}

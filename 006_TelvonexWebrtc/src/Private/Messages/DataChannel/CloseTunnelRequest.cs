/*
 * Builds an outgoing closeTunnel request with API version 1.0 and a fresh GUID as its context, so
 * every instance gets a distinct context value.
 */
using Newtonsoft.Json;
using System;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal sealed class CloseTunnelRequest : DataChannelMessage
    {
        public CloseTunnelRequest()
            : base("closeTunnel", "1.0", MessageDataType.Request, Guid.NewGuid().ToString())
        { }

        /// <summary>
        /// Starts with CloseChannel false, Code 0 and Message null. Callers can adjust these fields
        /// or replace the whole params object.
        /// </summary>
        [JsonProperty("params")]
        public CloseTunnelRequestParams Params { get; set; } = new CloseTunnelRequestParams
        {
            CloseChannel = false
        };
    }
}

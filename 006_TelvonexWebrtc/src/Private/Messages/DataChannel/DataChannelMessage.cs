/*
 * The shared read-only envelope of data-channel messages: method, apiVersion, type and context,
 * each set once by a subclass constructor. Requests pass a fresh GUID as their context. Replies
 * get their context from JSON or, in CloseTunnelResponse.CreateFrom, from the caller.
 */
using Newtonsoft.Json;
using System;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal abstract class DataChannelMessage
    {
        protected DataChannelMessage(string method, string apiVersion,
            MessageDataType type, string context)
        {
            Method = method;
            ApiVersion = apiVersion;
            Type = type;
            Context = context;
        }

        [JsonProperty("method")]
        public string Method { get; }

        [JsonProperty("apiVersion")]
        public string ApiVersion { get; }

        [JsonProperty("type")]
        public MessageDataType Type { get; }

        [JsonProperty("context")]
        public string Context { get; }
    }
}

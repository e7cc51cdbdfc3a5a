/*
 * The generic data block inside signaling messages, where TParams is the type of the params
 * payload. Incoming JSON is read through the annotated constructor. Outgoing blocks come from
 * Create, which fixes version 1.0, sets a fresh GUID context and leaves error null.
 */
using Newtonsoft.Json;
using System;

namespace Telvonex.Webrtc.Private.Messages
{
    internal sealed class MessageData<TParams>
    {
        /// <summary>
        /// No parameter is required, so missing keys arrive as null, or as the enum's default value
        /// for type.
        /// </summary>
        public MessageData(
            [JsonProperty("apiVersion")] string apiVersion,
            [JsonProperty("type")] MessageDataType type,
            [JsonProperty("context")] string context,
            [JsonProperty("sessionId")] string sessionId,
            [JsonProperty("method")] string method,
            [JsonProperty("error")] MessageDataError error,
            [JsonProperty("params")] TParams parameters)
        {
            ApiVersion = apiVersion;
            Type = type;
            Context = context;
            SessionId = sessionId;
            Method = method;
            Error = error;
            Parameters = parameters;
        }

        [JsonProperty("apiVersion")]
        public string ApiVersion { get; }

        [JsonProperty("type")]
        public MessageDataType Type { get; }

        [JsonProperty("context")]
        public string Context { get; }

        [JsonProperty("sessionId")]
        public string SessionId { get; }

        [JsonProperty("method")]
        public string Method { get; }

        [JsonProperty("error")]
        public MessageDataError Error { get; }

        [JsonProperty("params")]
        public TParams Parameters { get; }

        /// <summary>
        /// For example, Create(sessionId, "initSession", MessageDataType.Request, request) yields
        /// apiVersion 1.0, a new GUID context, that sessionId and method, and error null.
        /// </summary>
        public static MessageData<TParams> Create(string sessionId, string method, MessageDataType type, TParams parameters)
        {
            return new MessageData<TParams>("1.0", type, Guid.NewGuid().ToString(), sessionId, method, null, parameters);
        }
    }
}

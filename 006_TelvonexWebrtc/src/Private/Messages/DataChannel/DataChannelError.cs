/*
 * The error object inside data-channel replies, read through its annotated constructor, with a
 * nested details block holding a why string.
 */
using Newtonsoft.Json;

namespace Telvonex.Webrtc.Private.Messages.DataChannel
{
    internal sealed class DataChannelError
    {
        /// <summary>
        /// Details is marked Required.Always, so it must be present and non-null for Json.NET to
        /// build this error.
        /// </summary>
        public DataChannelError([JsonProperty("code")] int code, [JsonProperty("message")] string message, [JsonProperty("details", Required = Required.Always)] ErrorDetails details)
        {
            Code = code;
            Message = message;
            Details = details;
        }

        public int Code { get; }

        public string Message { get; }

        public ErrorDetails Details { get; }

        internal sealed class ErrorDetails
        {
            public ErrorDetails([JsonProperty("why")] string why)
            {
                // A missing or null why becomes an empty string, so Why is never null.
                Why = why ?? string.Empty;
            }

            public string Why { get; }
        }
    }
}

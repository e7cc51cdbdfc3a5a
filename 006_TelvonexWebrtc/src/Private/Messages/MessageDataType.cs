/*
 * Lists the kinds of message data, and Json.NET writes and reads them as the strings "request",
 * "response" and "event" rather than as numbers.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Telvonex.Webrtc.Private.Messages
{
    [JsonConverter(typeof(StringEnumConverter))]
    internal enum MessageDataType
    {
        [EnumMember(Value = "request")]
        Request,
        [EnumMember(Value = "response")]
        Response,
        [EnumMember(Value = "event")]
        Event
    }
}

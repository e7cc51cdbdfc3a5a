/*
 * Turns raw JSON text from the signaling server into a typed Message. TryParse first reads the
 * text as a JObject to find the top-level type, then deserializes the whole string again into the
 * class for that type. Signaling messages go through ParseSignalingMessage, which picks the params
 * type from data.method and data.type. Logged parse errors and unknown types make TryParse return
 * false.
 */
using Telvonex.Webrtc.Private.Messages;
using Telvonex.Webrtc.Private.Messages.DataChannel;
using Telvonex.Webrtc.Private.Messages.InitSession;
using Telvonex.Webrtc.Private.Messages.Signaling;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Telvonex.Webrtc.Private.Parsers
{
    internal sealed class IncomingMessageParser : IIncomingMessageParser
    {
        private readonly ILogger<IncomingMessageParser> logger;

        public IncomingMessageParser(ILogger<IncomingMessageParser> logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// The out message is null on every failure path, and the return value is true only when it
        /// is non-null.
        /// </summary>
        public bool TryParse(string messageString, out Message message)
        {
            message = null;

            // Every incoming message is logged in full at trace level before any parsing starts.
            logger.LogTrace("Client <--" + messageString + "--< WebRTC SignalServer");

            // Malformed JSON or a non-object top level is logged here and reported as false.
            JObject jMessage;
            try
            {
                jMessage = JsonConvert.DeserializeObject<JObject>(messageString);
            }
            catch (JsonException ex)
            {
                logger.LogError($"Failed to parse incoming message. {ex}.");
                return false;
            }
            // A missing type key gives null, which falls through to the unknown-type arm.
            var messageType = jMessage.Value<string>("type");

            // A local function, so the warning can sit in the switch's default arm. Returning null
            // makes TryParse report false.
            Message WarnUnknownMessageType()
            {
                logger.LogWarning("Unknown message with type '" + messageType + "' received.");
                return null;
            };

            try
            {
                // Each arm deserializes the original string rather than the JObject, so the chosen
                // class's constructor and Required rules apply. For example,
                // {"type":"hello","id":"a"} yields a HelloMessage with Id "a".
                message = messageType switch
                {
                    "error" => JsonConvert.DeserializeObject<ErrorResponseMessage>(messageString),

                    "initSession" => JsonConvert.DeserializeObject<InitSessionResponseMessage>(messageString),

                    "hello" => JsonConvert.DeserializeObject<HelloMessage>(messageString),

                    "signaling" => ParseSignalingMessage(messageString, logger),

                    _ => WarnUnknownMessageType()
                };
            }
            catch (JsonSerializationException ex)
            {
                // Message is still null here, so the method returns false after logging.
                logger.LogError($"Failed to parse incoming message with type '{messageType}'. {ex}.");
            }
            catch (JsonReaderException ex)
            {
                logger.LogError($"Failed to parse incoming message with type '{messageType}'. {ex}.");
            }

            return message != null;
        }

        /// <summary>
        /// First reads the string as InternalResponseMessage only to learn data.method and
        /// data.type. It then deserializes the string again as the matching response or event
        /// class.
        /// </summary>
        private static Message ParseSignalingMessage(string messageString, ILogger logger)
        {
            // An unknown method is still parsed with object params, so the caller gets a message
            // and a warning rather than a failure.
            Message WarnAndSerializeSignalingMessage(string json, string method, ILogger log)
            {
                log.LogWarning("Unknown signaling message from method '" + method + "' received.");
                return JsonConvert.DeserializeObject<SignalingResponseMessage<object>>(json);
            };

            var internalResponse = JsonConvert.DeserializeObject<InternalResponseMessage>(messageString);

            // For example, setSdpOffer and setSdpAnswer both give SignalingResponseMessage<Sdp>. A
            // data block with no method but type Event gives SignalingEventMessage. No method with
            // any other type reaches the default arm.
            return internalResponse.Data.Method switch
            {
                "setSdpOffer" => JsonConvert.DeserializeObject<SignalingResponseMessage<Sdp>>(messageString),

                "setSdpAnswer" => JsonConvert.DeserializeObject<SignalingResponseMessage<Sdp>>(messageString),

                "addIceCandidate" => JsonConvert.DeserializeObject<SignalingResponseMessage<IceCandidate>>(messageString),

                "initSession" => JsonConvert.DeserializeObject<SignalingResponseMessage<object>>(messageString),

                null when internalResponse.Data.Type == MessageDataType.Event => JsonConvert.DeserializeObject<SignalingEventMessage>(messageString),

                _ => WarnAndSerializeSignalingMessage(messageString, internalResponse.Data.Method, logger)
            };
        }

        /// <summary>
        /// A minimal view holding only the fields needed to choose the target class. It is never
        /// returned to callers.
        /// </summary>
        private sealed class InternalResponseMessage : Message
        {
            public InternalResponseMessage([JsonProperty("type")] string type, [JsonProperty("data")] InternalData data, [JsonProperty("correlationId")] string correlationId = null)
                : base(type, correlationId)
            {
                Data = data;
            }

            public InternalData Data { get; }

            public sealed class InternalData
            {
                [JsonProperty("method")]
                public string Method { get; set; }

                [JsonProperty("type")]
                public MessageDataType Type { get; set; }
            }
        }
    }
}

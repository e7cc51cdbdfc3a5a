/*
 * Immutable envelope for an event read from the event stream; most of its fields are required when
 * it is deserialized. Equality and hashing look only at the received timestamp, the event
 * timestamp and the correlation id. Two messages that agree on these three count as the same
 * event, and EventStreamListener uses this to drop duplicates from its history set.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace NorraRia.Event
{
    /// <summary>
    /// Represents object event data returned from the event stream.
    /// </summary>
    [JsonObject]
    public class EventDto
    {
        public EventDto(string action, string eventType, DateTime timestamp, string version, EventAdditionalDto additional, 
            string correlationId, string organizationId, DateTime receivedTimestamp, string resourceType, string sourceEventId, 
            string userHid)
        {
            Action = action;
            EventType = eventType;
            Timestamp = timestamp;
            Version = version;
            Additional = additional;
            CorrelationId = correlationId;
            OrganizationId = organizationId;
            ReceivedTimestamp = receivedTimestamp;
            ResourceType = resourceType;
            SourceEventId = sourceEventId;
            UserHid = userHid;
        }

        [JsonProperty(Required = Required.Always)]
        public string Action { get; }

        [JsonProperty(Required = Required.Always)]
        public string EventType { get; }

        [JsonProperty(Required = Required.Always)]
        public DateTime Timestamp { get; }

        [JsonProperty(Required = Required.Always)]
        public string Version { get; }

        public EventAdditionalDto Additional { get; }

        [JsonProperty(Required = Required.Always)]
        public string CorrelationId { get; }

        /// <summary>
        /// Unlike most neighbouring fields, the organization id may be absent from the JSON.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        public string OrganizationId { get; }

        [JsonProperty(Required = Required.Always)]
        public DateTime ReceivedTimestamp { get; }

        [JsonProperty(Required = Required.Always)]
        public string ResourceType { get; }

        [JsonProperty(Required = Required.Always)]
        public string SourceEventId { get; }

        public string UserHid { get; }

        public override string ToString()
        {
            // The time is printed as Unix milliseconds of the received timestamp after conversion
            // to UTC. ToUniversalTime treats an Unspecified kind as local time. For example, one
            // second past the epoch in UTC prints 1000.
            return string.Format(CultureInfo.InvariantCulture,
                "[Resource: {0}. Type: {1}. Action: {2}. CorrelationId: {3} Time: {4}.]", ResourceType, EventType, Action,
                CorrelationId, new DateTimeOffset(ReceivedTimestamp.ToUniversalTime()).ToUnixTimeMilliseconds());
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The hash is built from the same three fields that Equals compares, so equal
                // events land in the same bucket. Multiplying by 397 before each XOR mixes the
                // parts, and unchecked lets the product wrap instead of throwing.
                var hashCode = ReceivedTimestamp.GetHashCode();
                hashCode = (hashCode * 397) ^ Timestamp.GetHashCode();
                hashCode = (hashCode * 397) ^ CorrelationId.GetHashCode();
                return hashCode;
            }
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as EventDto);
        }

        public bool Equals(EventDto other)
        {
            // A null argument compares unequal, and so does a non-EventDto, because the object
            // overload casts with as. DateTime.Equals compares ticks and ignores Kind, and the
            // correlation id is compared ordinally.
            if (other == null)
                return false;
            else
                return ReceivedTimestamp.Equals(other.ReceivedTimestamp) && Timestamp.Equals(other.Timestamp) && CorrelationId.Equals(other.CorrelationId, StringComparison.Ordinal);
        }

    }
}

/*
 * EventDto for operation events that adds the operation's data, passing every envelope argument
 * straight to the base constructor. Data takes no part in equality or hashing, which stay on the
 * base fields.
 */
using System;

namespace NorraRia.Event.Operation
{
    public class OperationEventDto : EventDto
    {
        public OperationEventDto(string action, string eventType, DateTime timestamp, string version, EventAdditionalDto additional,
            string correlationId, string organizationId, DateTime receivedTimestamp, string resourceType, string sourceEventId,
            string userHid, OperationEventData data) 
            : base(action, eventType, timestamp, version, additional, correlationId, 
                organizationId, receivedTimestamp, resourceType, sourceEventId, userHid)
        {
            this.Data = data;
        }

        public OperationEventData Data { get; }
    }
}

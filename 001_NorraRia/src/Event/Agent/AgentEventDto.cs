/*
 * Typed form of an agent event. The eleven common event fields pass unchanged to the EventDto
 * base. The agent payload sits in Data, wrapped as EventData of AgentDataRootDto.
 */
using System;

using Newtonsoft.Json;

namespace NorraRia.Event.Agent
{
    [JsonObject]
    public class AgentEventDto : EventDto
    {
        public AgentEventDto(
            string action,
            string eventType,
            DateTime timestamp,
            string version,
            EventAdditionalDto additional,
            string correlationId,
            string organizationId,
            DateTime receivedTimestamp,
            string resourceType,
            string sourceEventId,
            string userHid,
            EventData<AgentDataRootDto> data)
            : base(
                action,
                eventType,
                timestamp,
                version,
                additional,
                correlationId,
                organizationId,
                receivedTimestamp,
                resourceType,
                sourceEventId,
                userHid)
        {
            Data = data;
        }

        /// <summary>
        /// Data is Required.Always, so an event whose JSON lacks it, or sets it to null, fails to
        /// deserialize.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public EventData<AgentDataRootDto> Data { get; }
    }
}

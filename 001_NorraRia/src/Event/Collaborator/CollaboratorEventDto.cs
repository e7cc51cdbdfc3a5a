/*
 * Typed collaborator event. The constructor forwards the eleven shared event fields to EventDto
 * and keeps the collaborator payload in Data, wrapped as EventData of CollaboratorDataRootDto.
 */
using System;

using Newtonsoft.Json;

namespace NorraRia.Event.Collaborator
{
    public class CollaboratorEventDto : EventDto
    {
        /// <summary>
        /// Newtonsoft calls this constructor and pairs each parameter with the JSON property of the
        /// same name, ignoring case. Renaming a parameter therefore changes which value it
        /// receives.
        /// </summary>
        public CollaboratorEventDto(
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
            EventData<CollaboratorDataRootDto> data) : base(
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

        [JsonProperty(Required = Required.Always)]
        public EventData<CollaboratorDataRootDto> Data { get; }
    }
}

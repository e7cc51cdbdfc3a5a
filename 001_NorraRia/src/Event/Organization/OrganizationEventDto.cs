/*
 * Typed organization event. EventDto receives the eleven shared fields, and Data holds the
 * organization payload, wrapped as EventData of OrganizationDataRootDto.
 */
using System;

using Newtonsoft.Json;

namespace NorraRia.Event.Organization
{
    public class OrganizationEventDto : EventDto
    {
        /// <summary>
        /// Newtonsoft binds JSON properties to these parameters by name when it constructs the
        /// event, so the parameter names are part of the wire format.
        /// </summary>
        public OrganizationEventDto(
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
            EventData<OrganizationDataRootDto> data)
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

        [JsonProperty(Required = Required.Always)]
        public EventData<OrganizationDataRootDto> Data { get; }
    }
}

/*
 * Typed metadata event. The eleven shared fields go to EventDto, and Data holds the device plus
 * the metadata details, wrapped as EventData of MetadataDataRootDto.
 */
using System;

using Newtonsoft.Json;

namespace NorraRia.Event.Device.Metadata
{
    public class MetadataEventDto : EventDto
    {
        public MetadataEventDto(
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
            EventData<MetadataDataRootDto> data)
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
        /// Missing or null Data fails deserialization. This check sits one level above the required
        /// Device and MetadataEvent in the root.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public EventData<MetadataDataRootDto> Data { get; }
    }
}

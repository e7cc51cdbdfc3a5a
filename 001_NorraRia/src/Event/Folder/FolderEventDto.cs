/*
 * Typed folder event. The constructor passes the eleven common fields to EventDto and keeps the
 * folder payload in Data, wrapped as EventData of FolderDataRootDto.
 */
using System;

using Newtonsoft.Json;

namespace NorraRia.Event.Folder
{
    public class FolderEventDto : EventDto
    {
        public FolderEventDto(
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
            EventData<FolderDataRootDto> data)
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
        /// Required.Always, so a folder event with missing or null data fails to deserialize
        /// instead of leaving Data null.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public EventData<FolderDataRootDto> Data { get; }
    }
}

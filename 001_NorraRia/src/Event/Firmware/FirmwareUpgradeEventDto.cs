/*
 * Typed firmware upgrade event. The eleven shared event fields pass through to EventDto, and the
 * install record arrives in the required Data property, wrapped as EventData of
 * FirmwareUpgradeDataRootDto.
 */
using System;

using Newtonsoft.Json;

namespace NorraRia.Event.Firmware
{
    [JsonObject]
    public class FirmwareUpgradeEventDto : EventDto
    {
        /// <summary>
        /// Newtonsoft fills this immutable type through the constructor, so each parameter name
        /// must match its JSON property name, ignoring case.
        /// </summary>
        public FirmwareUpgradeEventDto(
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
            EventData<FirmwareUpgradeDataRootDto> data)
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
        public EventData<FirmwareUpgradeDataRootDto> Data { get; }
    }
}

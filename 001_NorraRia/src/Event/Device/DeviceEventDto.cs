/*
 * Typed device event. The eleven shared fields go to EventDto, and Data holds the payload, wrapped
 * as EventData of DeviceDataRootDto. Its parser shares the device resource type with
 * DeviceInfoEventDto and uses the Default parser event type.
 */
using System;

using Newtonsoft.Json;

namespace NorraRia.Event.Device
{
    [JsonObject]
    public class DeviceEventDto : EventDto
    {
        /// <summary>
        /// Newtonsoft binds JSON properties to these parameters by name when it constructs the
        /// event.
        /// </summary>
        public DeviceEventDto(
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
            EventData<DeviceDataRootDto> data)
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
        public EventData<DeviceDataRootDto> Data { get; }
    }
}

/*
 * Defines a short device event. DeviceInfoDataDto carries only a device id, address, firmware
 * version, model and type, and DeviceInfoEventDto holds it directly in Data, with no EventData
 * wrapper. It shares resource type device with DeviceEventDto and is parsed under the DeviceInfo
 * parser event type.
 */
using System;

using Newtonsoft.Json;

namespace NorraRia.Event.Device
{
    [JsonObject]
    public sealed class DeviceInfoDataDto
    {
        public DeviceInfoDataDto(
            string deviceId,
            string address,
            string firmwareVersion,
            string model,
            string deviceType)
        {
            DeviceId = deviceId;
            Address = address;
            FirmwareVersion = firmwareVersion;
            Model = model;
            DeviceType = deviceType;
        }

        /// <summary>
        /// Named DeviceId here, while DeviceDataDto uses Id, so the JSON keys of the two device
        /// payloads differ.
        /// </summary>
        public string DeviceId { get; }

        public string Address { get; }

        public string FirmwareVersion { get; }

        public string Model { get; }

        /// <summary>
        /// Read and written under the JSON name type.
        /// </summary>
        [JsonProperty("type")]
        public string DeviceType { get; }
    }

    public sealed class DeviceInfoEventDto : EventDto
    {
        public DeviceInfoEventDto(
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
            DeviceInfoDataDto data) : base(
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
        /// Required.Always: missing or null data makes deserialization fail. The inner fields
        /// themselves are all optional.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public DeviceInfoDataDto Data { get; }
    }
}

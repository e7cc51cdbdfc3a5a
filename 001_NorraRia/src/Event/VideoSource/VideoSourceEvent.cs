/*
 * Defines a video source event. DeviceSourceDto names a device id and an integer index, and
 * VideoSourceEventDataDto adds the source's arn, id and name. VideoSourceEventDto holds that
 * record directly in Data, not inside EventData. None of these properties carries a Required
 * attribute.
 */
using System;

using Newtonsoft.Json;

namespace NorraRia.Event.VideoSource
{
    public class DeviceSourceDto
    {
        public DeviceSourceDto(string deviceId, int index)
        {
            DeviceId = deviceId;
            Index = index;
        }

        public string DeviceId { get; }
        
        /// <summary>
        /// An int, so a missing index deserializes as 0 rather than null.
        /// </summary>
        public int Index { get; }
    }

    public class VideoSourceEventDataDto
    {
        public VideoSourceEventDataDto(string arn, string id, string name, DeviceSourceDto deviceSource)
        {
            Arn = arn;
            Id = id;
            Name = name;
            DeviceSource = deviceSource;
        }

        public string Arn { get; }

        public string Id { get; }

        public string Name { get; }

        public DeviceSourceDto DeviceSource { get; }
    }

    public class VideoSourceEventDto : EventDto
    {
        public VideoSourceEventDto(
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
            VideoSourceEventDataDto data)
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
        /// Unlike most event DTOs here, Data is not required, so it may be null after
        /// deserialization.
        /// </summary>
        public VideoSourceEventDataDto Data { get; }
    }
}

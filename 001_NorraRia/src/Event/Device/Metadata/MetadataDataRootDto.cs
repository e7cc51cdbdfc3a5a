/*
 * Pairs the device that raised a metadata event with the event details. Newtonsoft requires both
 * Device and MetadataEvent to be present and non-null.
 */
using Newtonsoft.Json;

namespace NorraRia.Event.Device.Metadata
{
    public class MetadataDataRootDto
    {
        public MetadataDataRootDto(DeviceDataDto device, MetadataEventDataDto metadataEvent)
        {
            Device = device;
            MetadataEvent = metadataEvent;
        }

        [JsonProperty(Required = Required.Always)]
        public DeviceDataDto Device { get; }

        [JsonProperty(Required = Required.Always)]
        public MetadataEventDataDto MetadataEvent { get; }
    }
}

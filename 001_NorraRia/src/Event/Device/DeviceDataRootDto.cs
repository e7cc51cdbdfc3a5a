/*
 * Wraps a device record under the single required Device property of a device event's payload.
 */
using Newtonsoft.Json;

namespace NorraRia.Event.Device
{
    [JsonObject]
    public class DeviceDataRootDto
    {
        public DeviceDataRootDto(DeviceDataDto device)
        {
            Device = device;
        }

        [JsonProperty(Required = Required.Always)]
        public DeviceDataDto Device { get; }
    }
}

using Newtonsoft.Json;

namespace NorraRia.Firmware
{
    /// <summary>
    /// The firmware status of one device of a folder.
    /// </summary>
    public sealed class FirmwareStatusDto
    {
        public FirmwareStatusDto(string deviceId, FirmwareStatus status)
        {
            DeviceId = deviceId;
            Status = status;
        }

        [JsonProperty]
        public string DeviceId { get; }

        [JsonProperty]
        public FirmwareStatus Status { get; }
    }
}

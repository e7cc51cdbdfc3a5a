/*
 * Holds one firmware deployment's version, id and hash, set only through the constructor; Json.NET
 * can fill these getter-only properties by matching constructor parameter names.
 */
using Newtonsoft.Json;

namespace NorraRia.Firmware
{
    public sealed class FirmwareDeploymentDto
    {
        public FirmwareDeploymentDto(string firmwareVersion, string firmwareId, string hash)
        {
            FirmwareVersion = firmwareVersion;
            FirmwareId = firmwareId;
            Hash = hash;
        }

        [JsonProperty]
        public string FirmwareVersion { get; }

        [JsonProperty]
        public string FirmwareId { get; }

        [JsonProperty]
        public string Hash { get; }
    }
}

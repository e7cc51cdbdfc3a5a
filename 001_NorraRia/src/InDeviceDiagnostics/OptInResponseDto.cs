/*
 * Immutable opt-in flag read from the JSON key "hasOptin", with a lower-case i. The key must be
 * present.
 */
using Newtonsoft.Json;

namespace NorraRia.InDeviceDiagnostics
{
    public class OptInResponseDto
    {
        public OptInResponseDto(bool hasOptIn)
        {
            HasOptIn = hasOptIn;
        }

        [JsonProperty("hasOptin", Required = Required.Always)]
        public bool HasOptIn { get; }
    }
}

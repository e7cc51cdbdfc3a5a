/*
 * Records who maintains a device and which maintenance operation applies; both strings are
 * required, so a reply that lacks either key, or holds null in it, fails to deserialize.
 */
using Newtonsoft.Json;

namespace NorraRia.Devices
{
    [JsonObject]
    public class MaintenanceDto
    {
        public MaintenanceDto(string maintainer, string operation)
        {
            Maintainer = maintainer;
            Operation = operation;
        }

        [JsonProperty(Required = Required.Always)]
        public string Maintainer { get; }

        [JsonProperty(Required = Required.Always)]
        public string Operation { get; }
    }
}

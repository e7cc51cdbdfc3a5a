/*
 * Immutable input sent as the $videoSourceDto variable of the update mutation. When
 * Newtonsoft.Json serializes it, the JsonProperty attributes give the names arn, deviceId, name
 * and index. Values are set only through the constructor.
 */
using Newtonsoft.Json;

namespace NorraRia.Vms.GraphQL.VideoSource.Inputs
{
    public class UpdateVideoSourceInputDto
    {
        public UpdateVideoSourceInputDto(string arn, string deviceId, string name, int index)
        {
            Arn = arn;
            DeviceId = deviceId;
            Name = name;
            Index = index;
        }

        [JsonProperty("arn")]
        public string Arn { get; }

        [JsonProperty("deviceId")]
        public string DeviceId { get; }

        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("index")]
        public int Index { get; }
    }
}

/*
 * Holds only an identifier, set once through the constructor and serialized as the required JSON
 * property "id".
 */
using Newtonsoft.Json;

namespace NorraRia.Common
{
    [JsonObject]
    public class ReferenceDto
    {
        public ReferenceDto(string id)
        {
            Id = id;
        }

        [JsonProperty("id", Required = Required.Always)]
        public string Id { get; }
    }
}

/*
 * Id and name of a role held within a folder. Json.NET rejects an instance in which either value
 * is missing or null, whether reading or writing.
 */
using Newtonsoft.Json;

using Required = Newtonsoft.Json.Required;

namespace NorraRia.Folders
{
    [JsonObject]
#pragma warning disable SA1649 // File name should match first type name
    public class RoleDto
#pragma warning restore SA1649 // File name should match first type name
    {
        public RoleDto(string id, string name)
        {
            Id = id;
            Name = name;
        }

        [JsonProperty(Required = Required.Always)]
        public string Id { get; }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; }
    }
}

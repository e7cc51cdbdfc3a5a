/*
 * Id and name of one role from the service's predefined list. Both must be present and non-null
 * for Json.NET to read or write an instance.
 */
using Newtonsoft.Json;

using Required = Newtonsoft.Json.Required;

namespace NorraRia.Folders
{
    [JsonObject]
#pragma warning disable SA1649 // File name should match first type name
    public class PredefinedRoleDto
#pragma warning restore SA1649 // File name should match first type name
    {
        public PredefinedRoleDto(string id, string name)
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

/*
 * Body for creating an organization, carrying only its name. The constructor rejects a null or
 * blank name, so every instance holds a non-blank name when serialized.
 */
using Telvonex.Core.Contracts;
using Newtonsoft.Json;

using static Telvonex.Core.Contracts.Parameter;

using Required = Newtonsoft.Json.Required;

namespace NorraRia.Folders
{
    [JsonObject]
#pragma warning disable SA1649 // File name should match first type name
    public class OrganizationToCreateDto
#pragma warning restore SA1649 // File name should match first type name
    {
        public OrganizationToCreateDto(string name)
        {
            RequiresNotNullOrWhiteSpace(name);
            Name = name;
        }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; }
    }
}

/*
 * Describes an organization returned by the service by its name and id. Required.Always makes
 * Json.NET reject a payload in which either value is missing or null.
 */
using Newtonsoft.Json;

using Required = Newtonsoft.Json.Required;

namespace NorraRia.Folders
{
    [JsonObject]
#pragma warning disable SA1649 // File name should match first type name
    public class OrganizationDto
#pragma warning restore SA1649 // File name should match first type name
    {
        public OrganizationDto(string name, string organizationId)
        {
            Name = name;
            OrganizationId = organizationId;
        }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; }

        [JsonProperty(Required = Required.Always)]
        public string OrganizationId { get; }
    }
}

/*
 * Body for adding a role: only its id, written under the JSON name id.
 */
using Newtonsoft.Json;

using Required = Newtonsoft.Json.Required;

namespace NorraRia.Folders
{
    public class RoleToAddDto
    {
        public RoleToAddDto(string id)
        {
            Id = id;
        }

        [JsonProperty("id", Required = Required.Always)]
        public string Id { get; }
    }
}

/*
 * Describes an organization: its id, an optional name, and the owner and user id lists.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace NorraRia.Event.Organization
{
    public class OrganizationDataDto
    {
        public OrganizationDataDto(string id, string name, IEnumerable<string> ownerIds, IEnumerable<string> userIds)
        {
            Id = id;
            Name = name;
            OwnerIds = ownerIds;
            UserIds = userIds;
        }

        [JsonProperty(Required = Required.Always)]
        public string Id { get; }

        public string Name { get; }

        /// <summary>
        /// OwnerIds and UserIds are required like Id. Newtonsoft rejects a payload that omits
        /// either list or sends it as null, but an empty array passes.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public IEnumerable<string> OwnerIds { get; }

        [JsonProperty(Required = Required.Always)]
        public IEnumerable<string> UserIds { get; }
    }
}

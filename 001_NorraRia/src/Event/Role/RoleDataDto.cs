/*
 * Carries a role event's list of role strings, which Newtonsoft requires to be present and
 * non-null.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace NorraRia.Event.Role
{
    public sealed class RoleDataDto
    {
        public RoleDataDto(IEnumerable<string> roles)
        {
            Roles = roles;
        }

        [JsonProperty(Required = Required.Always)]
        public IEnumerable<string> Roles { get; }
    }
}

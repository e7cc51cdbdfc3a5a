/*
 * Invitation body made of an email plus role references.
 */
using NorraRia.Common;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace NorraRia.Users
{
    [JsonObject]
    public class EmailToInviteDto
    {
        public EmailToInviteDto(string email, IEnumerable<string> roleIds)
        {
            Email = email;
            // Each role id becomes a ReferenceDto in a new list, built at once by ToList; an empty
            // input gives an empty list.
            RoleIds = roleIds.Select(r => new ReferenceDto(r)).ToList();
        }

        public string Email { get; }
        public IList<ReferenceDto> RoleIds { get; }
    }
}

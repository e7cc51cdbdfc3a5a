/*
 * A user as returned in a folder's collaborator list: the base user fields, including the required
 * Hid and Email, plus the roles that user holds.
 */
using NorraRia.Folders;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorraRia.Users
{
    [JsonObject]
    public class CollaboratorResponseDto : UserResponseDto
    {
        public CollaboratorResponseDto(string hid, string email, string firstName, string lastName, bool isPending,
            IList<RoleDto> roles) 
            : base(hid, email, firstName, lastName, isPending)
        {
            Roles = roles;
        }

        public IList<RoleDto> Roles { get; }
    }
}

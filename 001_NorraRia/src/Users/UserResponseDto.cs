/*
 * Basic user record returned by the user service. Hid and Email must be present and non-null,
 * while the names may be missing. A reply without the pending flag gives IsPending false through
 * the constructor's default.
 */
using Newtonsoft.Json;

namespace NorraRia.Users
{
    [JsonObject]
    public class UserResponseDto
    {
        public UserResponseDto(string hid, string email, string firstName, string lastName, bool isPending)
        {
            Hid = hid;
            Email = email;
            FirstName = firstName;
            LastName = lastName;
            IsPending = isPending;
        }

        [JsonProperty(Required = Required.Always)]
        public string Hid { get; }

        [JsonProperty(Required = Required.Always)]
        public string Email { get; }

        public string FirstName { get; }
        public string LastName { get; }
        public bool IsPending { get; }
    }
}

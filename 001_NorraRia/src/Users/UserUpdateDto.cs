/*
 * Update body holding one required owner flag; because it is a bool, it cannot be null.
 */
using Newtonsoft.Json;

namespace NorraRia.Users
{
    [JsonObject]
    internal class UserUpdateDto
    {
        public UserUpdateDto(bool owner)
        {
            Owner = owner;
        }

        [JsonProperty(Required = Required.Always)]
        public bool Owner { get; }
    }    
}

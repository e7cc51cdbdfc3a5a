/*
 * Immutable user reference from an event. The id is required, while a missing pending flag
 * deserializes as false.
 */
using Newtonsoft.Json;

namespace NorraRia.Event
{
    public class EventUserDto
    {
        public EventUserDto(string id, bool isPending)
        {
            Id = id;
            IsPending = isPending;
        }

        [JsonProperty(Required = Required.Always)]
        public string Id { get; }

        [JsonProperty(Required = Required.Default)]
        public bool IsPending { get; }
    }
}

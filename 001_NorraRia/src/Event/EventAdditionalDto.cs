/*
 * Immutable extra details attached to an event: the channels it concerns, a severity and a user
 * name. None is marked required, so any of them may be null after deserialization.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace NorraRia.Event
{
    [JsonObject]
    public class EventAdditionalDto
    {
        public EventAdditionalDto(IEnumerable<string> channels, string severity, string username)
        {
            Channels = channels;
            Severity = severity;
            Username = username;
        }

        public IEnumerable<string> Channels { get; }
        public string Severity { get; }
        public string Username { get; }
    }
}

/*
 * Immutable status message carried by operation event data; the message is optional in JSON.
 */
using Newtonsoft.Json;

namespace NorraRia.Event
{
    [JsonObject]
    public class StatusInfoDto
    {
        public StatusInfoDto(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}

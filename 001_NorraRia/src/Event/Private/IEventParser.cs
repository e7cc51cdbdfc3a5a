/*
 * Turns a raw JSON object into an event DTO.
 */
using Newtonsoft.Json.Linq;

namespace NorraRia.Event.Private
{
    internal interface IEventParser
    {
        EventDto ParseEventDto(JObject jsonObject);
    }
}

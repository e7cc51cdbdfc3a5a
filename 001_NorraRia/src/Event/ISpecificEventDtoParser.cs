/*
 * Parser bound to one resource type and parser kind that turns a JSON object into an event DTO.
 */
using Newtonsoft.Json.Linq;

namespace NorraRia.Event
{
    public interface ISpecificEventDtoParser
    {
        string ResourceType { get; }

        ParserEventType ParserEventType { get; }

        EventDto ParseEventDto(JObject jsonObject);
    }
}

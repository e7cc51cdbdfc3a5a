/*
 * Base for parsers that deserialize one concrete EventDto subtype T; subclasses declare the
 * ResourceType and ParserEventType that EventParser uses to pick them, and ParseEventDto returns
 * the T as a plain EventDto.
 */
using NorraRia.Common;
using Newtonsoft.Json.Linq;

namespace NorraRia.Event.Private
{
    internal abstract class EventDtoParserBase<T> : ISpecificEventDtoParser where T : EventDto
    {
        public abstract string ResourceType { get; }
        public abstract ParserEventType ParserEventType { get; }

        private readonly IJsonSerializer jsonSerializer;

        protected EventDtoParserBase(IJsonSerializer jsonSerializer)
        {
            this.jsonSerializer = jsonSerializer;
        }

        public EventDto ParseEventDto(JObject jsonObject)
        {
            return jsonSerializer.Deserialize<T>(jsonObject);
        }
    }
}

/*
 * Dispatches a raw JSON event to the specific parser registered for its resourceType, narrowing by
 * eventType when several share it, and falls back to deserializing a plain EventDto when none
 * fits.
 */
using NorraRia.Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorraRia.Event.Private
{
    internal class EventParser : IEventParser
    {
        private const string ResourceTypeKey = "resourceType";
        private const string EventTypeKey = "eventType";

        private readonly IEnumerable<ISpecificEventDtoParser> eventDtoParsers;
        private readonly IJsonSerializer jsonSerializer;

        public EventParser(IEnumerable<ISpecificEventDtoParser> eventDtoParsers, IJsonSerializer jsonSerializer)
        {
            this.eventDtoParsers = eventDtoParsers;
            this.jsonSerializer = jsonSerializer;
        }

        public EventDto ParseEventDto(JObject jObject)
        {
            Parameter.RequiresNotNull(jObject);

            // A missing resourceType key yields null, which matches only parsers whose
            // ResourceType is null.
            var resourceType = jObject.Value<string>(ResourceTypeKey);
            var parsersForResourceType = eventDtoParsers.Where(p => p.ResourceType == resourceType).ToList();

            ISpecificEventDtoParser parser = null;
            // With zero or one candidate no event type is needed; SingleOrDefault gives null or
            // that parser.
            if (parsersForResourceType.Count <= 1)
            {
                parser = parsersForResourceType.SingleOrDefault();
            }
            else
            {
                // The eventType text is matched to ParserEventType ignoring case; when it is
                // absent, unknown or has no candidate, the Default candidate is tried next.
                if (Enum.TryParse(jObject.Value<string>(EventTypeKey), true, out ParserEventType eventTypeEnum))
                {
                    // SingleOrDefault throws if two candidates share the same ParserEventType.
                    parser = parsersForResourceType.SingleOrDefault(p => p.ParserEventType.Equals(eventTypeEnum));
                }

                if (parser == null)
                {
                    parser = parsersForResourceType.SingleOrDefault(p => p.ParserEventType.Equals(ParserEventType.Default));
                }
            }

            if (parser != null)
            {
                return parser.ParseEventDto(jObject);
            }

            Log.Trace($"Missing event parser for resource type {resourceType}.");

            return jsonSerializer.Deserialize<EventDto>(jObject);
        }
    }
}

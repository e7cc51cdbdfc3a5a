/*
 * Holds one get-events response: the next token, plus the events as untyped JObject values rather
 * than typed event DTOs.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NorraRia.Event.Private
{
    [JsonObject]
    internal sealed class GetEventsForSiteDto
    {
        public GetEventsForSiteDto(string nextToken, IEnumerable<JObject> events)
        {
            NextToken = nextToken;
            Events = events;
        }

        public string NextToken { get; }

        public IEnumerable<JObject> Events { get; }
    }
}

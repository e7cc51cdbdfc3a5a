/*
 * Fetches event feeds over the authorized HTTP client and turns them into typed event objects.
 * Each method asks IEventRequestBuilder for a request and sends it expecting 200 OK. It then
 * copies any correlation id from the result into a new header dictionary. On error it returns the
 * status with those headers; otherwise it hands each raw JSON event to IEventParser.
 */
using NorraRia.Common;
using NorraRia.Common.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Event.Private
{
    internal class EventClient : IEventClient
    {
        /// <summary>
        /// Key under which the correlation id from the HTTP result is exposed in the returned
        /// response headers.
        /// </summary>
        private const string CorrelationIdHeader = "x-telvonex-correlation-id";

        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        private readonly IEventRequestBuilder eventRequestBuilder;
        private readonly IEventParser eventParser;

        public EventClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient, IEventRequestBuilder eventRequestBuilder, IEventParser eventParser)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
            this.eventRequestBuilder = eventRequestBuilder;
            this.eventParser = eventParser;
        }

        public async Task<Response<IEnumerable<EventDto>>> GetLatestEventsAsync(DateTime from, CancellationToken ct)
        {
            var request = eventRequestBuilder.BuildGetEventRequest(from);
            var result = await connectAuthorizedHttpClient.SendAsync<IEnumerable<Newtonsoft.Json.Linq.JObject>>(request, HttpStatusCode.OK, ct);

            var headers = new Dictionary<string, string>();
            // The header is added only when the result carries a correlation id, so the dictionary
            // may be empty; it is built before the error check so failed responses keep it too.
            if (result.TryGetCorrelationId(out string correlationId))
            {
                headers.Add(CorrelationIdHeader, correlationId);
            }

            if (result.HasError)
            {
                return new Response<IEnumerable<EventDto>>(result.Status, headers, null, null);
            }

            // Select is lazy, so each event is parsed by eventParser when the returned sequence is
            // enumerated.
            return new Response<IEnumerable<EventDto>>(result.Data.Select(evt =>
            eventParser.ParseEventDto(evt)), headers);
        }

        public async Task<Response<IEnumerable<EventDto>>> GetLatestEventsForSiteAsync(string siteId, int count, CancellationToken ct, string resourceType = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(siteId);

            var request = eventRequestBuilder.BuildGetEventsForSiteRequest(siteId, count, resourceType);
            var result = await connectAuthorizedHttpClient.SendAsync<GetEventsForSiteDto>(request, HttpStatusCode.OK, ct);

            var headers = new Dictionary<string, string>();
            if (result.TryGetCorrelationId(out string correlationId))
            {
                headers.Add(CorrelationIdHeader, correlationId);
            }

            if (result.HasError)
            {
                return new Response<IEnumerable<EventDto>>(result.Status, headers, null, null);
            }

            // Site results arrive wrapped in GetEventsForSiteDto; only its Events list is parsed.
            return new Response<IEnumerable<EventDto>>(result.Data.Events.Select(evt => eventParser.ParseEventDto(evt)), headers);
        }
    }
}

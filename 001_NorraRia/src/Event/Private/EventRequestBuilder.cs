/*
 * Builds GET requests with empty payloads against the event feed service: paged reads of the
 * global event list and of one site's events. Query parameters go into a NameValueCollection and
 * are combined with the path by the base class's BuildEncodedUri.
 */
using NorraRia.Common;
using NorraRia.Internal;
using Telvonex.Core.Contracts;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net.Http;

namespace NorraRia.Event.Private
{
    internal sealed class EventRequestBuilder : ConnectRequestBuilderBase, IEventRequestBuilder
    {
        /// <summary>
        /// Upper bound on the size or count a caller may request in the uint and site overloads.
        /// </summary>
        private const uint NbrOfEventLimit = 10000;
        public EventRequestBuilder(IUriHelper uriHelper) : base(uriHelper, ConnectService.EventFeed) { }

        public Request BuildGetEventRequest(uint size)
        {
            Parameter.Requires(size <= NbrOfEventLimit);

            NameValueCollection parameters = new NameValueCollection
            {
                { "newer", "false" },
                { "size", size.ToString(CultureInfo.InvariantCulture) },
            };

            return new Request(
                BuildEncodedUri("/events", parameters),
                HttpMethod.Get,
                payload: "");
        }

        public Request BuildGetEventRequest(DateTime from, int size = 1000)
        {
            // Converts to UTC before taking Unix milliseconds, so a DateTime of Kind Unspecified
            // is treated as local time; 1970-01-01 00:00:01 UTC becomes 1000.
            var fromMilliseconds = new DateTimeOffset(from.ToUniversalTime()).ToUnixTimeMilliseconds();

            NameValueCollection parameters = new NameValueCollection
            {
                { "newer", "true" },
                { "receivedtimestamp", fromMilliseconds.ToString(CultureInfo.InvariantCulture) },
                { "size", size.ToString(CultureInfo.InvariantCulture) }
            };

            return new Request(
                BuildEncodedUri("/events", parameters),
                HttpMethod.Get,
                payload: "");
        }

        public Request BuildGetEventsForSiteRequest(string siteId, int count, string resourceType = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(siteId);
            Parameter.Requires(count <= NbrOfEventLimit);

            var parameters = new NameValueCollection();
            parameters.Add("size", count.ToString(CultureInfo.InvariantCulture));

            // A null resourceType omits the filter; an empty string is still sent.
            if (resourceType != null)
            {
                parameters.Add("resourceType", resourceType);
            }

            return new Request(
                BuildEncodedUri("/sites/{0}/events", parameters, siteId),
                HttpMethod.Get,
                payload: "");
        }
    }
}

/*
 * Builds event requests by size alone, by start time with size defaulting to 1000, or for one
 * site.
 */
using System;
using NorraRia.Common;

namespace NorraRia.Event.Private
{
    internal interface IEventRequestBuilder
    {
        Request BuildGetEventRequest(uint size);

        Request BuildGetEventRequest(DateTime from, int size = EventApiConstants.DefaultSizeParameter);

        Request BuildGetEventsForSiteRequest(string siteId, int count, string resourceType = null);
    }
}

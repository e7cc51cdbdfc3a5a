/*
 * Fetches events either newer than a point in time or as the latest count for one site, optionally
 * narrowed to a resource type.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Event
{
    public interface IEventClient
    {
        Task<Response<IEnumerable<EventDto>>> GetLatestEventsAsync(DateTime from, CancellationToken ct);

        Task<Response<IEnumerable<EventDto>>> GetLatestEventsForSiteAsync(string siteId, int count,
                                                                           CancellationToken ct, string resourceType = null);
    }
}

/*
 * Fetches the latest events for a site through the event client and turns the response into an
 * immutable list, with error responses collapsed to an empty list.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Event;
using CameraCompanion.Sites;
using Telvonex.Core.Contracts;
using static Telvonex.Core.Contracts.Parameter;
using static CameraCompanion.Wrappers.Connect.Private.ConnectResponseExtensions;

namespace CameraCompanion.Wrappers.Connect.Event.Private;

internal sealed class EventClientWrapper : IEventClientWrapper
{
    private readonly IEventClient eventClient;

    public EventClientWrapper(IEventClient eventClient) => this.eventClient = eventClient;

    public async Task<IImmutableList<EventDto>> GetLatestEventsForSiteAsync(Site site, int count, CancellationToken ct,
        string? resourceType = null)
    {
        site.RequiresNotNull();
        var response = await eventClient.GetLatestEventsForSiteAsync(site.Id, count, ct, resourceType);
        // An error reads the same as a site with no events, so callers cannot tell the two apart.
        return response.IsError() ? ImmutableArray<EventDto>.Empty : response.Data.ToImmutableArray();
    }
}

/*
 * Fetches the latest EventDtos for a Site, with a count argument and an optional resourceType that
 * defaults to null.
 */
namespace CameraCompanion.Wrappers.Connect.Event
{
    using global::NorraRia.Event;
    using CameraCompanion.Sites;
    using System.Collections.Immutable;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IEventClientWrapper
    {
        Task<IImmutableList<EventDto>> GetLatestEventsForSiteAsync(Site site, int count, CancellationToken ct, string resourceType = null);
    }
}

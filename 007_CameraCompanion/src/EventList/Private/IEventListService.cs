/*
 * Event list data source: a stream of newly received events, plus an async fetch of the latest
 * events as an immutable list of day view models.
 */
using System;
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Common.Logging;
using Common.ReactiveExtensions;
using System.Threading;

namespace CameraCompanion.EventList.Private
{
    interface IEventListService
    {
        IObservable<IEventViewModel> NewEventReceived { get; }

        Task<IImmutableList<EventDayViewModel>> GetLatestMetadataEventsAsync(CancellationToken ct);
    }
}

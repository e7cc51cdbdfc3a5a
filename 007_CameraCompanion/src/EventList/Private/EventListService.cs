/*
 * Builds the event list's contents in two ways: a one-off fetch of recent metadata events grouped
 * by calendar day, and a live stream of single event view models pushed as notifications arrive.
 * Both paths go through TryCreateEventViewModel, which drops events the factory cannot map and
 * flags those the seen-events repository already knows. The live subscription starts in the
 * constructor and lasts until Dispose, which ends it and disposes the subject.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.Devices;
using CameraCompanion.EventList.EventViewModels;

namespace CameraCompanion.EventList.Private
{
    internal sealed class EventListService : IEventListService
    {
        /// <summary>
        /// Every event query passes this resource type so that only metadata events are fetched.
        /// </summary>
        private const string MetadataResourceType = "metadataEvent";

        private readonly Wrappers.Connect.Event.IEventClientWrapper eventClientWrapper;
        private readonly Sites.ISiteService siteService;
        private readonly Wrappers.Connect.Event.IEventDtoConverter eventDtoConverter;
        private readonly ISeenEventsRepository seenEventsRepository;
        private readonly Func<EventDayViewModelParameters, EventDayViewModel> eventDayProvider;
        private readonly IEventViewModelFactory eventViewModelFactory;
        private readonly IDeviceService deviceService;
        private readonly IDisposable eventSubscription;

        /// <summary>
        /// Backs NewEventReceived and is fed only by HandleMetadataEventReceived.
        /// </summary>
        private readonly Subject<IEventViewModel> subject;

        public EventListService(
            Wrappers.Connect.Event.IEventClientWrapper eventClientWrapper,
            Sites.ISiteService siteService,
            IMetadataEventNotifier metadataEventNotifier,
            Wrappers.Connect.Event.IEventDtoConverter eventDtoConverter,
            ISeenEventsRepository seenEventsRepository,
            Func<EventDayViewModelParameters, EventDayViewModel> eventDayProvider,
            IEventViewModelFactory eventViewModelFactory,
            IDeviceService deviceService)
        {
            this.eventClientWrapper = eventClientWrapper;
            this.siteService = siteService;
            this.eventDtoConverter = eventDtoConverter;
            this.seenEventsRepository = seenEventsRepository;
            this.eventDayProvider = eventDayProvider;
            this.eventViewModelFactory = eventViewModelFactory;
            this.deviceService = deviceService;
            subject = new Subject<IEventViewModel>();

            // Because the subscription starts here, notifications can arrive before anyone
            // subscribes to NewEventReceived, and a plain Subject does not replay them to later
            // subscribers.
            eventSubscription = metadataEventNotifier.MetadataEventReceived.Subscribe(
                HandleMetadataEventReceived);
        }

        public IObservable<IEventViewModel> NewEventReceived => subject;

        public void Dispose()
        {
            eventSubscription.Dispose();
            subject.Dispose();
        }

        public async Task<IImmutableList<EventDayViewModel>> GetLatestMetadataEventsAsync(
            CancellationToken ct)
        {
            // With a current site, the list is narrowed to devices in the session; without one,
            // events from every site are kept unfiltered.
            var onlyDevicesInSession = false;
            IImmutableList<global::NorraRia.Event.EventDto> eventDtos;
            if (siteService.TryGetCurrentSite(out var currentSite))
            {
                eventDtos = await eventClientWrapper.GetLatestEventsForSiteAsync(
                    currentSite,
                    200,
                    ct,
                    MetadataResourceType);
                onlyDevicesInSession = true;
            }
            else
            {
                // Queries all sites at once, each capped at 200, and if any query faults then
                // WhenAll faults and this method fails. For example, three sites returning 200
                // each give 600 events, which are sorted newest first and cut back to the newest
                // 200.
                var eventDtosBySites = await Task.WhenAll(siteService.Sites.Select(
                    s => eventClientWrapper.GetLatestEventsForSiteAsync(
                        s,
                        200,
                        ct,
                        MetadataResourceType)));
                eventDtos = eventDtosBySites
                    .SelectMany(r => r)
                    .OrderByDescending(e => e.Timestamp)
                    .Take(200)
                    .ToImmutableArray();
            }

            // The chain is lazy and runs once, when the grouping below is enumerated; view models
            // the factory rejects come back null and are removed.
            var metadataEvents = eventDtoConverter.TryConvert(eventDtos)
                .Where(m => !onlyDevicesInSession || deviceService.IsSerialNumberInSession(m.SerialNumber))
                .Select(TryCreateEventViewModel)
                .Where(vm => vm != null);

            // Groups by the Date part of Timestamp, so events at 00:05 and 23:50 on one day share
            // a group. Groups keep the order in which their first event appears, which is newest
            // first in the all-sites branch.
            var perDateDictionary = metadataEvents
                .GroupBy(ev => ev.Timestamp.Date);

            var eventViewModels = ImmutableArray.CreateBuilder<EventDayViewModel>();
            foreach (var perDate in perDateDictionary)
            {
                eventViewModels.Add(
                    eventDayProvider.Invoke(
                        new EventDayViewModelParameters(
                            perDate.Key,
                            perDate.ToImmutableArray())));
            }

            return eventViewModels.ToImmutable();
        }

        private void HandleMetadataEventReceived(ConnectMetadataEvent metadataEvent)
        {
            // Live events do not get the session filter that GetLatestMetadataEventsAsync applies.
            var eventViewModel = TryCreateEventViewModel(metadataEvent);
            if (eventViewModel != null)
            {
                subject.OnNext(eventViewModel);
            }
        }

        private IEventViewModel TryCreateEventViewModel(
            ConnectMetadataEvent metadataEventParameters)
        {
            if (!eventViewModelFactory.TryCreateEventViewModel(
                    metadataEventParameters,
                    out var metadataEventViewModel))
            {
                return null;
            }

            if (seenEventsRepository.IsSeen(metadataEventViewModel))
            {
                // If the view model derives from EventViewModelBase, this assignment also sends an
                // EventSeenNotification through its mediator.
                metadataEventViewModel.IsSeen = true;
            }

            return metadataEventViewModel;
        }
    }
}

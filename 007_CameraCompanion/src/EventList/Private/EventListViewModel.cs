/*
 * Keeps the event list as a collection of day groups, loads it from the event list service, and
 * keeps it current during the session. Initializing, reloading and teardown are serialized through
 * one AsyncLock and share one CancellationTokenSource, which each new load cancels and replaces.
 * The extended-features setting, read in the constructor, decides which triggers drive those
 * paths. With it on, site refreshes load the list and sign-out tears it down; with it off, logging
 * out tears it down. In both modes a devices-loaded notification reloads or initializes the list.
 * Live events, renames, site updates, device removals, seen changes and highlight requests then
 * change the loaded list, and several of them publish a fresh unseen-event count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telvonex.Core.DependencyInjection;
using Common.Extensions;
using Common.Mediating;
using Common.Settings;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using CameraCompanion.OfflineMode;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Sites;
using CameraCompanion.Sites.LogIn;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CameraCompanion.EventList.Private;

/// <summary>
/// A viewmodel that describes a list of events
/// </summary>
[SingleInstance]
internal class EventListViewModel : ViewModelBase, IEventListViewModel
{
    private readonly ILogOutService logOutService;
    private readonly IEventListService eventListService;
    private readonly INameService nameService;
    private readonly ISeenEventsRepository seenEventsRepository;
    /// <summary>
    /// Publishes whether the list is active. It sends true once the seen repository is initialized,
    /// and false in offline mode and on teardown.
    /// </summary>
    private readonly Subject<EventListStateNotification> stateSubject = new Subject<EventListStateNotification>();
    /// <summary>
    /// Publishes the number of events not marked seen. SendCountNotification recomputes that number
    /// over all day groups each time.
    /// </summary>
    private readonly Subject<EventListUnseenEventCountNotification> countSubject = new Subject<EventListUnseenEventCountNotification>();
    /// <summary>
    /// Factory for new day groups. AddEvent uses it when an event arrives for a date that has no
    /// group yet.
    /// </summary>
    private readonly Func<EventDayViewModelParameters, EventDayViewModel> eventDayProvider;
    /// <summary>
    /// Serializes InitializeAsync, ReloadAsync and TearDownAsync, so one clear-and-refill of
    /// EventsByDay never interleaves with another.
    /// </summary>
    private readonly AsyncLock initializeLock = new AsyncLock();
    private readonly ICameraService cameraService;
    private readonly ISiteService siteService;
    private readonly IOfflineState offlineState;
    private readonly IShowExtendedEventListFeaturesSetting showExtendedEventListFeaturesSetting;

    /// <summary>
    /// Each load replaces this source, and cancelling the old one aborts a lock wait or fetch still
    /// using its token. It is null after teardown or Dispose.
    /// </summary>
    private CancellationTokenSource cts;
    /// <summary>
    /// These two are created by InitializeAsync, not by the constructor, so they stay null until an
    /// initialize reaches that point.
    /// </summary>
    private IDisposable nameSubscription;
    private IDisposable siteUpdatedSubscription;
    private readonly IDisposable eventSubscription;
    private readonly IDisposable eventSeenSubscription;
    private readonly IDisposable highLightedEventSubscription;
    private readonly IDisposable userChangedSubscription;
    private readonly IDisposable sitesRefreshedSubscription;
    private IDisposable devicesLoadedSubscription;
    private IDisposable deviceRemovedSubscription;

    public EventListViewModel(
        ILogOutService logOutService,
        ISessionDeviceNotifier sessionDeviceNotifier,
        IEventListService eventListService,
        INameService nameService,
        ISeenEventsRepository seenEventsRepository,
        IMediator mediator,
        Func<EventDayViewModelParameters, EventDayViewModel> eventDayProvider,
        ICameraService cameraService,
        ISiteService siteService,
        IShowExtendedEventListFeaturesSetting showExtendedEventListFeaturesSetting,
        IOfflineState offlineState)
    {
        this.logOutService = logOutService;
        this.eventListService = eventListService;
        this.nameService = nameService;
        this.seenEventsRepository = seenEventsRepository;
        this.eventDayProvider = eventDayProvider;
        this.cameraService = cameraService;
        this.siteService = siteService;
        this.showExtendedEventListFeaturesSetting = showExtendedEventListFeaturesSetting;
        this.offlineState = offlineState;

        EventsByDay = new ConcurrentObservableCollection<EventDayViewModel>();

        MarkAllAsSeenCommand = new RelayCommand(ExecuteMarkAllAsSeen);
        // Loading the session's devices counts as entering a site. OnSiteEntered then chooses
        // between a reload and a first initialize.
        devicesLoadedSubscription = sessionDeviceNotifier.SessionDevicesLoaded
            .Subscribe(_ => OnSiteEntered());
        // Only removal notifications pass the filter, so the cast in the handler cannot fail.
        deviceRemovedSubscription = sessionDeviceNotifier.SessionDeviceChanged
            .Where(n => n is SessionDeviceRemovedNotification)
            .Subscribe(n => HandleDeviceRemoved((SessionDeviceRemovedNotification)n));
        // HandleNewEventReceived drops any event that arrives while IsLoaded is false.
        eventSubscription = eventListService.NewEventReceived.Subscribe(HandleNewEventReceived);

        eventSeenSubscription = mediator.DataObservable<EventSeenNotification>().Subscribe(HandleEventMarkedAsSeenChanged);
        highLightedEventSubscription = mediator.DataObservable<Private.EventControl.HighlightedEventNotification>().Subscribe(HandleHighlightedEventNotification);

        // The setting is read only here, so changing it later does not change which triggers are
        // wired.
        if (showExtendedEventListFeaturesSetting.Value)
        {
            userChangedSubscription = mediator.DataObservable<AccountChangedNotification>()
                .Where(n => n.Action == AccountChangedAction.SignedOut)
                .Subscribe(_ => HandleSignedOut());

            sitesRefreshedSubscription = siteService.SitesRefreshed
                .Subscribe(_ => HandleSitesRefreshed());
        }
        else
        { 
            // Without extended features, the list is torn down when the user logs out.
            logOutService.LoggingOut += OnSiteExited;
        }
    }

    /// <inheritdoc />
    public IObservable<EventListStateNotification> EventListStateChanged =>
        stateSubject;

    /// <inheritdoc />
    public IObservable<EventListUnseenEventCountNotification> EventListUnseenEventCountUpdated =>
        countSubject;

    /// <inheritdoc />
    public ConcurrentObservableCollection<EventDayViewModel> EventsByDay { get; }

    /// <inheritdoc />
    public bool IsLoaded
    {
        get => Get<bool>();
        private set => Set(value);
    }

    /// <inheritdoc />
    public bool IsInsideSite
    {
        get => Get<bool>();
        private set => Set(value);
    }

    /// <inheritdoc />
    public ICommand MarkAllAsSeenCommand { get; }

    /// <inheritdoc />
    public void Dispose()
    {
        // Removing a handler that was never attached is a no-op in C#, so this line is valid
        // whichever branch the constructor took.
        logOutService.LoggingOut -= OnSiteExited;
        stateSubject?.Dispose();
        countSubject?.Dispose();
        eventSeenSubscription?.Dispose();
        eventSubscription?.Dispose();
        highLightedEventSubscription?.Dispose();
        nameSubscription?.Dispose();
        siteUpdatedSubscription?.Dispose();
        userChangedSubscription?.Dispose();
        sitesRefreshedSubscription?.Dispose();
        devicesLoadedSubscription?.Dispose();
        deviceRemovedSubscription?.Dispose();
        // The source is cancelled before it is disposed, so a pending load observes the
        // cancellation.
        cts?.Cancel();
        cts?.Dispose();
        cts = null;
    }

    /// <inheritdoc />
    public async Task InitializeAsync(bool isInSite)
    {
        // In offline mode the list reports itself inactive and returns without loading or
        // subscribing, and IsLoaded keeps its previous value.
        if (offlineState.IsOfflineMode)
        {
            stateSubject.OnNext(new EventListStateNotification(false));
            return;
        }

        // The previous source is cancelled before this call waits for the lock, so an older load
        // still waiting with its token can be abandoned.
        cts?.Cancel();
        cts?.Dispose();
        cts = new CancellationTokenSource();
        using (await initializeLock.LockAsync(cts.Token))
        {
            // The active-state notification is sent only after the seen repository has finished
            // initializing.
            await seenEventsRepository.InitializeAsync(cts.Token);
            stateSubject.OnNext(new EventListStateNotification(true));

            var events = await eventListService.GetLatestMetadataEventsAsync(cts.Token);
            IsInsideSite = isInSite;
            // Old day groups are disposed before the collection is cleared and refilled with the
            // fetched days.
            foreach (var eventDay in EventsByDay)
            {
                eventDay.Dispose();
            }

            EventsByDay.Clear();
            EventsByDay.AddRange(events);
            SendCountNotification();

            nameSubscription = nameService.CameraNameObservable.Subscribe(HandleRename);
            siteUpdatedSubscription = siteService.SiteUpdated.Subscribe(HandleSiteRename);
            // IsLoaded is set last, so live events are ignored until the list has been filled and
            // counted.
            IsLoaded = true;
        }
    }

    /// <summary>
    /// Unlike InitializeAsync, this drops IsLoaded to false at once, so live events arriving during
    /// the reload are ignored. It neither re-initializes the seen repository nor re-sends the
    /// active-state notification.
    /// </summary>
    private async Task ReloadAsync(bool isInSite)
    {
        IsLoaded = false;
        cts?.Cancel();
        cts?.Dispose();
        cts = new CancellationTokenSource();

        IEventViewModel currentHighlightedEvent = null;
        // The highlighted event is captured before the list is cleared, and only when reloading
        // inside a site. HighlightEventOnReload later re-applies the highlight to an equal event
        // in the new list.
        if (isInSite)
        {
            TryGetHighlightedEvent(out currentHighlightedEvent);
        }

        using (await initializeLock.LockAsync(cts.Token))
        {
            foreach (var eventDay in EventsByDay)
            {
                eventDay.Dispose();
            }

            EventsByDay.Clear();

            IsInsideSite = isInSite;

            var events = await eventListService.GetLatestMetadataEventsAsync(cts.Token);
            EventsByDay.AddRange(events);
            HighlightEventOnReload(currentHighlightedEvent);

            SendCountNotification();

            IsLoaded = true;

            Log.Info("Reloaded event list when devices were loaded.");
        }
    }

    private async Task TearDownAsync()
    {
        // CancellationToken.None means teardown waits for any running load to release the lock
        // instead of being cancelled.
        using (await initializeLock.LockAsync(CancellationToken.None))
        {
            stateSubject.OnNext(new EventListStateNotification(false));

            IsLoaded = false;

            // cts is set to null, so the next InitializeAsync or ReloadAsync starts with a new
            // source.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }
    }

    /// <summary>
    /// Strips the removed device's events from every day, drops the days left empty, then
    /// republishes the unseen count.
    /// </summary>
    private void HandleDeviceRemoved(SessionDeviceRemovedNotification n)
    {
        foreach (var eventDay in EventsByDay)
        {
            eventDay.RemoveAllEventsForDevice(n.SerialNumber);
        }

        foreach (var eventDay in EventsByDay.Where(e => e.Events.IsEmpty()))
        {
            EventsByDay.Remove(eventDay);
            eventDay.Dispose();
        }

        SendCountNotification();
    }

    private void OnSiteEntered()
    {
        // With extended features on, or when the list is already loaded, it reloads with isInSite
        // true. Otherwise it runs a first InitializeAsync. Either task is started without being
        // awaited.
        if (showExtendedEventListFeaturesSetting.Value || IsLoaded)
        {
            ReloadAsync(true).FailOnFaulted();
            return;
        }

        InitializeAsync(isInSite: true).FailOnFaulted();
    }

    private void OnSiteExited(object sender, EventArgs e)
    {
        TearDownAsync().FailOnFaulted();
    }

    private void ExecuteMarkAllAsSeen()
    {
        // Sets IsSeen on every event in every day, then sends the count once for the whole batch.
        foreach (var eventViewModel in EventsByDay.SelectMany(d => d.Events))
        {
            eventViewModel.IsSeen = true;
        }

        SendCountNotification();
    }

    private void HandleSitesRefreshed()
    {
        // This is reached only with extended features on. A loaded list reloads with isInSite
        // false; otherwise the list initializes with isInSite false.
        if (IsLoaded)
        {
            ReloadAsync(isInSite: false).FailOnFaulted();
            return;
        }

        InitializeAsync(isInSite: false).FailOnFaulted();
    }

    private void HandleSignedOut()
    {
        TearDownAsync().FailOnFaulted();
    }

    private void HandleRename(CameraNameNotification notification)
    {
        // Camera ids the camera service cannot resolve are ignored.
        var camera = cameraService.TryGetCamera(notification.CameraId);
        if (camera == null)
        {
            return;
        }

        foreach (var eventViewModel in EventsByDay.SelectMany(d => d.Events))
        {
            // An event matches only if it has the camera's serial number and its video source
            // index.
            if (eventViewModel.SerialNumber != camera.SerialNumber || eventViewModel.VideoSourceIndex != camera.VideoSourceIndex)
            {
                continue;
            }

            // An IO event on a multiport device takes the device-level name from the name service,
            // or keeps its current name if there is none. Every other matching event takes the
            // camera's new name.
            if (cameraService.IsMultiportDevice(eventViewModel.SerialNumber) &&
                eventViewModel.EventType == MetadataEventType.IOEvent)
            {
                eventViewModel.Name = nameService.TryGetName(eventViewModel.SerialNumber, out var result)
                    ? result
                    : eventViewModel.Name;
            }
            else
            {
                eventViewModel.Name = notification.Name;
            }
        }
    }

    private void HandleSiteRename(SiteUpdatedNotification notification)
    {
        foreach (var eventViewModel in EventsByDay.SelectMany(d => d.Events))
        {
            // Each event whose site id matches gets the updated site object in place of its old
            // one.
            if (eventViewModel.Site.Id == notification.Site.Id)
            {
                eventViewModel.Site = notification.Site;
            }
        }
    }

    private void HandleNewEventReceived(IEventViewModel eventViewModel)
    {
        if (!IsLoaded)
        {
            Log.Debug($"Event received while event list is unloaded: {eventViewModel}");
            return;
        }
        
        Log.Debug($"Adding event {eventViewModel}");
        AddEvent(eventViewModel);

        // Caps the list at 200 events across all days. The total is recounted after each removal,
        // so 203 events after an add means three calls to RemoveOldestEvent.
        while (EventsByDay.SelectMany(d => d.Events).Count() > 200)
        {
            RemoveOldestEvent();
        }

        SendCountNotification();
    }

    private void AddEvent(IEventViewModel eventVm)
    {
        // Events are grouped by the calendar date of their timestamp. When no group matches, the
        // factory creates a new one seeded with this event.
        var eventDay = EventsByDay.FirstOrDefault(d => d.Date == eventVm.Timestamp.Date);
        if (eventDay != null)
        {
            eventDay.Add(eventVm);
        }
        else
        {
            EventsByDay.Add(eventDayProvider(new EventDayViewModelParameters(eventVm.Timestamp.Date, eventVm)));
        }
    }

    private void RemoveOldestEvent()
    {
        // Ordering by descending date and taking the last element selects the earliest day; for
        // example, days dated the 3rd and the 5th yield the 3rd. The same step inside that day
        // selects its earliest event.
        var oldestDay = EventsByDay
            .OrderByDescending(e => e.Date)
            .LastOrDefault();

        var oldestEvent = oldestDay?
            .Events
            .OrderByDescending(e => e.Timestamp)
            .LastOrDefault();

        // An empty list gives a null day and a null event, and the method returns without changes.
        if (oldestEvent == null)
        {
            return;
        }

        Log.Debug($"Removing event {oldestEvent}");

        oldestDay.Remove(oldestEvent);

        // A day left empty by the removal is itself removed and disposed.
        if (oldestDay.Events.IsEmpty())
        {
            EventsByDay.Remove(oldestDay);
            oldestDay.Dispose();
        }
    }

    private void HandleEventMarkedAsSeenChanged(EventSeenNotification notification)
    {
        // Only a change from the repository's stored state is written and counted, so repeated
        // notifications with the same value do nothing.
        if (notification.IsSeen != seenEventsRepository.IsSeen(notification.Event))
        {
            seenEventsRepository.MarkEvent(notification.Event, notification.IsSeen);
            SendCountNotification();
        }
    }

    private void HandleHighlightedEventNotification(Private.EventControl.HighlightedEventNotification notification)
    {
        // The first highlighted event found is cleared before the requested one is set, so a
        // single highlight moves instead of accumulating.
        if (TryGetHighlightedEvent(out var highligtedEvent))
        {
            highligtedEvent.Highlighted = false;
        }

        notification.Event.Highlighted = true;
    }

    private bool TryGetHighlightedEvent(out IEventViewModel viewModel)
    {
        viewModel = EventsByDay.SelectMany(eventDayViewModel => eventDayViewModel.Events).FirstOrDefault(vm => vm.Highlighted);
        return viewModel != null;
    }

    private void HighlightEventOnReload(IEventViewModel currentHighlightedEvent)
    {
        if (currentHighlightedEvent == null)
        {
            return;
        }

        // The match uses the view model's Equals, not reference identity. SingleOrDefault throws
        // if more than one event is equal.
        var highligthedEvent = EventsByDay.SelectMany(eventDayViewModel => eventDayViewModel.Events).SingleOrDefault(vm => vm.Equals(currentHighlightedEvent));
        if (highligthedEvent != null)
        {
            highligthedEvent.Highlighted = true;
        }
    }

    private void SendCountNotification()
    {
        // The count reads IsSeen from each view model, not from the seen repository, and covers
        // every day group.
        countSubject.OnNext(new EventListUnseenEventCountNotification(EventsByDay.SelectMany(d => d.Events).Count(e => !e.IsSeen)));
    }
}

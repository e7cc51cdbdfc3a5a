/*
 * Edits the notification schedule for one event type: the schedule is loaded into a list of
 * time-slot view models, and any edit is written back to the schedule service. PopulateViewAsync
 * fills TimeSlots and the predefined-schedule list while IsDataRetrieved is false, so loading does
 * not trigger a save. Afterwards, a change to the list goes through a 100 ms throttled subject,
 * and an edit inside a slot goes through that slot's own 1 s throttle. Either path ends in
 * HandleSaveAsync on the UI dispatcher. Loading and saving share one AsyncLock, so they never
 * overlap. Schedules of the other event types are kept in PredefinedSchedules from the initial
 * fetch and from the service's change stream, and the user can copy one of them into an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CameraCompanion.Common.Delay;
using CameraCompanion.Configuration.Notifications.Schedules.Private;
using CameraCompanion.Devices.Schedules;
using CameraCompanion.Properties;
using CameraCompanion.Sites.LogIn;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace CameraCompanion.Configuration.Notifications.Schedules.Private.ViewModels
{
    internal class NotificationsScheduleViewModel : ViewModelBase, INotificationsScheduleViewModel
    {
        /// <summary>
        /// Quiet time, in milliseconds, that a single slot's edits must pause before a save is
        /// started.
        /// </summary>
        private const int DelayBeforeSaving = 1000;
        /// <summary>
        /// HandleAdd checks this cap only when the user adds a blank slot, so copying a predefined
        /// schedule can go past it.
        /// </summary>
        private const int MaxTimeSlots = 25;
        private readonly IScheduleService scheduleService;
        private readonly ITimeZoneService timeZoneService;
        private readonly IViewService viewService;
        private readonly IDelayService delayService;
        /// <summary>
        /// Carries one signal per TimeSlots change after loading; the throttle in the constructor
        /// turns a burst of such signals into one save.
        /// </summary>
        private readonly System.Reactive.Subjects.Subject<InternalChangeDetectedNotification> subject;
        private IDisposable siteScheduleChangedSubscription;

        public NotificationsScheduleViewModel(NotificationEventType notificationEventType, 
            IScheduleService scheduleService, ILogOutService logOutService, 
            ITimeZoneService timeZoneService, IViewService viewService, IDelayService delayService)
        {
            NotificationEventType = notificationEventType;
            this.scheduleService = scheduleService;
            this.timeZoneService = timeZoneService;
            this.viewService = viewService;
            this.delayService = delayService;

            logOutService.LoggingOut += HandleLogOut;

            AddCommand = new RelayCommand(HandleAdd);
            AddScheduleCommand = new RelayCommand(HandleAddSchedule);
            CancelAddScheduleCommand = new RelayCommand(HandleCancelAddSchedule);
            ClearScheduleCommand = new RelayCommand(HandleClearSchedule);

            TimeSlots = new ObservableCollection<ITimeslotViewModel>();
            PredefinedSchedules = new ConcurrentObservableCollection<PredefinedSchedule>();
            PredefinedSchedules.AddRange(StaticCollections.PredefinedSchedules);

            // Only notifications for other event types are taken, because they feed the
            // predefined-schedule list and not this view's own slots.
            siteScheduleChangedSubscription = scheduleService.SiteScheduleChanged
                                                              .Where(n => n.NotificationEventType 
                                                                            != NotificationEventType)
                                                              .Subscribe(PredefinedScheduleChanged);
            
            subject = new System.Reactive.Subjects.Subject<InternalChangeDetectedNotification>();
            // A burst of collection events within 100 ms, such as the Clear plus several Adds in
            // HandleAddSchedule, ends in a single save, run on the UI dispatcher because TimeSlots
            // is bound to the view.
            subject.Throttle(TimeSpan.FromMilliseconds(100))
                   .Subscribe(_ => Application.Current.Dispatcher.InvokeAsync(() => HandleSaveAsync().FailOnFaulted()));
        }

        #region Commands

        public ICommand AddCommand { get; }
        public ICommand CancelAddScheduleCommand { get; }
        public ICommand AddScheduleCommand { get; }
        public ICommand ClearScheduleCommand { get; }

        #endregion

        #region Public Properties

        public string TimeZoneLocation
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public bool ShowTimeZone
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public bool IsAddingSchedule
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public ObservableCollection<ITimeslotViewModel> TimeSlots { get; }
        public ConcurrentObservableCollection<PredefinedSchedule> PredefinedSchedules { get; }

        public NotificationEventType NotificationEventType { get; }

        public SaveState SaveState
        {
            get { return Get<SaveState>(); }
            private set { Set(value); }
        }
        public bool IsDataRetrieved
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }
        public bool DataRetrieveError
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Ends both reactive pipelines set up in the constructor; the per-slot subscriptions end
        /// when each slot view model disposes its own subject.
        /// </summary>
        public void Dispose()
        {
            subject.Dispose();
            siteScheduleChangedSubscription?.Dispose();
            siteScheduleChangedSubscription = null;
        }

        public override void OnUnloaded()
        {
            // The handler is detached first, so the teardown steps below do not push saves.
            TimeSlots.CollectionChanged -= OnTimeSlotsCollectionChanged;
            IsDataRetrieved = false;
            IsAddingSchedule = false;

            foreach (var viewModel in TimeSlots)
            {
                viewModel.Dispose();
            }

            // Cancelling stops a PopulateViewAsync that is still waiting on the lock or a fetch,
            // and setting the source to null makes GetCancellationToken create a new one on the
            // next load.
            lock (ctsLock)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = null;
            }
        }

        #endregion

        #region IViewModelBase

        /// <summary>
        /// The handler is attached before loading so that every slot added by PopulateViewAsync
        /// gets its change subscription, while IsDataRetrieved still blocks list-level saves.
        /// </summary>
        public override Task OnLoadedAsync()
        {
            TimeSlots.CollectionChanged += OnTimeSlotsCollectionChanged;
            return PopulateViewAsync();
        }

        #endregion
        
        #region Cancellation support fields

        private readonly AsyncLock asyncLock = new AsyncLock();
        private readonly object ctsLock = new object();
        private CancellationTokenSource cts;

        /// <summary>
        /// Creates the source lazily and reuses it until OnUnloaded cancels it, so every call made
        /// during one load shares the same token.
        /// </summary>
        private CancellationToken GetCancellationToken()
        {
            lock (ctsLock)
            {
                if (cts == null)
                    cts = new CancellationTokenSource();
                return cts.Token;
            }
        }

        #endregion

        #region Populate view

        /// <summary>
        /// Runs under the same lock as HandleSaveAsync, so a load never interleaves with a save. A
        /// null schedule from the service means the fetch failed: the list stays empty,
        /// DataRetrieveError is set, and the time zone falls back to the local one.
        /// </summary>
        private async Task PopulateViewAsync()
        {
            using (await asyncLock.LockAsync(GetCancellationToken()))
            {
                IsDataRetrieved = false;
                DataRetrieveError = false;
                SaveState = SaveState.Saved;

                TimeSlots.Clear();

                var schedule = await scheduleService.TryGetSiteScheduleForEventAsync(NotificationEventType, GetCancellationToken());
                if (schedule != null)
                {
                    foreach (var timeSlot in schedule.TimeSlots)
                    {
                        TimeSlots.Add(new TimeslotViewModel(timeSlot, DeleteAction()));
                    }
                }
                else
                {
                    DataRetrieveError = true;
                }

                await SetupPredefinedSchedulesAsync();
                SetTimeZoneLocation(schedule);

                // IsDataRetrieved stays false through this wait, so collection changes made within
                // the delay do not signal a save.
                await delayService.WaitAsync(TimeSpan.FromMilliseconds(200));
                IsDataRetrieved = true;
            }
        }

        /// <summary>
        /// Fetches each schedulable event type except this one, one after another, and skips those
        /// whose fetch returns null.
        /// </summary>
        private async Task SetupPredefinedSchedulesAsync()
        {
            foreach (var notificationEventType in Enum.GetValues(typeof(NotificationEventType))
                                                      .Cast<NotificationEventType>()
                                                      .Where(n => n.IsScheduledNotificationEventType() &&
                                                                  n != NotificationEventType)
                                                      .ToImmutableArray())
            {
                var schedule = await scheduleService.TryGetSiteScheduleForEventAsync(notificationEventType, GetCancellationToken());
                if (schedule != null)
                {
                    AddOrUpdatePredefinedSchedule(schedule);
                }
            }
        }

        #endregion

        #region Predefined schedules

        /// <summary>
        /// A delete notification removes the matching entry, a change notification replaces it, and
        /// any other notification subtype is ignored.
        /// </summary>
        private void PredefinedScheduleChanged(SiteScheduleNotification n)
        {
            if (!n.NotificationEventType.IsScheduledNotificationEventType())
                return;

            if (n is SiteScheduleDeletedNotification)
            {
                DeletePredefinedSchedule(n.NotificationEventType);
                return;
            }

            var siteScheduleChangedNotification = n as SiteScheduleChangedNotification;
            
            if (siteScheduleChangedNotification == null)
                return;

            AddOrUpdatePredefinedSchedule(siteScheduleChangedNotification.Schedule);
        }

        /// <summary>
        /// Removing first keeps at most one entry per event type. A schedule with no slots
        /// therefore only removes its entry; for example, clearing another type's schedule makes it
        /// disappear from the choices here.
        /// </summary>
        private void AddOrUpdatePredefinedSchedule(Schedule newSchedule)
        {
            DeletePredefinedSchedule(newSchedule.NotificationEventType);

            if (!newSchedule.TimeSlots.Any())
                return;

            PredefinedSchedules.Add(new PredefinedSchedule(
                CreatePredefinedScheduleName(newSchedule.NotificationEventType),
                string.Format(CultureInfo.InvariantCulture,
                              Resources.Notification_Schedule_ExistingScheduleDescription,
                              CreateName(newSchedule.NotificationEventType)),
                newSchedule.TimeSlots));
        }

        /// <summary>
        /// Entries are matched by their generated title, ignoring case; SingleOrDefault throws if
        /// two entries share a title.
        /// </summary>
        private void DeletePredefinedSchedule(NotificationEventType notificationEventType)
        {
            var str = CreatePredefinedScheduleName(notificationEventType);
            var schedule = PredefinedSchedules.SingleOrDefault(s => s.Name
                                                            .Equals(str,
                                                                StringComparison
                                                                    .OrdinalIgnoreCase));
            
            if (schedule != null)
                PredefinedSchedules.Remove(schedule);
        }

        /// <summary>
        /// Event types without a resource name fall back to the enum member's name.
        /// </summary>
        private static string CreateName(NotificationEventType notificationEventType)
        {
            switch (notificationEventType)
            {
                case NotificationEventType.Vmd:
                    return Resources.VMD_NiceName;
                case NotificationEventType.FenceGuard:
                    return Resources.FenceGuard_NiceName;
                case NotificationEventType.LoiteringGuard:
                    return Resources.LoiteringGuard_NiceName;
                case NotificationEventType.MotionGuard:
                    return Resources.MotionGuard_NiceName;
                case NotificationEventType.ObjectAnalytics:
                    return Resources.ObjectAnalytics_NiceName;
                case NotificationEventType.IOEvent:
                    return Resources.IOEvent_NiceName;
                default:
                    return notificationEventType.ToString();
            }
        }

        /// <summary>
        /// The command parameter arrives untyped, so anything other than a PredefinedSchedule is
        /// ignored. Otherwise the current slots are replaced wholesale by copies of the chosen
        /// schedule's slots.
        /// </summary>
        private void HandleAddSchedule(object schedule)
        {
            var predefinedSchedule = schedule as PredefinedSchedule;
            if (predefinedSchedule == null)
                return;

            TimeSlots.Clear();

            foreach (var timeslot in predefinedSchedule.Timeslots)
            {
                TimeSlots.Add(new TimeslotViewModel(timeslot, DeleteAction()));
            }

            IsAddingSchedule = false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// With no slots, the user is first offered the predefined schedules through
        /// IsAddingSchedule, not a blank slot. At exactly 25 slots, an error state is shown instead
        /// of adding a slot.
        /// </summary>
        private void HandleAdd()
        {
            if (TimeSlots.Count == 0)
            {
                IsAddingSchedule = true;
                return;
            }

            if (TimeSlots.Count == MaxTimeSlots)
            {
                SaveState = SaveState.MaxSlotsError;
                return;
            }

            TimeSlots.Add(new TimeslotViewModel(new Timeslot(), DeleteAction()));
        }

        /// <summary>
        /// Only an OK answer proceeds. Clearing raises a reset event that signals a save, and an
        /// empty list makes HandleSaveAsync delete the stored schedule.
        /// </summary>
        private void HandleClearSchedule()
        {
            if (viewService.ShowMessageBox(
                Resources.NotificationsScheduleViewModel__Clear_current_schedule,
                Resources.NotificationsScheduleView_Clear_Schedule,
                MessageBoxButton.OKCancel, MessageBoxImage.Information) != MessageBoxResult.OK)
                return;

            foreach (var viewModel in TimeSlots)
            {
                viewModel.Dispose();
            }

            TimeSlots.Clear();
        }

        private void HandleCancelAddSchedule()
        {
            IsAddingSchedule = false;
        }

        /// <summary>
        /// Each slot receives this closure for its delete command; the Remove event it raises then
        /// disposes the slot in OnTimeSlotsCollectionChanged.
        /// </summary>
        private Action<ITimeslotViewModel> DeleteAction()
        {
            return vm => TimeSlots.Remove(vm);
        }

        private void OnTimeSlotsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ITimeslotViewModel viewModel in e.NewItems)
                    {
                        // A slot's edits are saved once they pause for DelayBeforeSaving; for
                        // example, three time changes 300 ms apart lead to one save about 1 s
                        // after the last change.
                        viewModel.TimeslotChanged
                            .Throttle(TimeSpan.FromMilliseconds(DelayBeforeSaving))
                            .Subscribe(_ => Application.Current.Dispatcher.InvokeAsync(() => HandleSaveAsync().FailOnFaulted()));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ITimeslotViewModel viewModel in e.OldItems)
                    {
                        viewModel.Dispose();
                    }
                    break;
            }

            // Any action, including Reset from Clear, signals a save, but only once loading has
            // finished.
            if (IsDataRetrieved)
            {
                subject.OnNext(new InternalChangeDetectedNotification());
            }
        }

        /// <summary>
        /// Invalid data stops the save before it takes the lock and before the state becomes
        /// Saving. The lock is taken without a token, so unloading does not cancel a save that is
        /// already running.
        /// </summary>
        private async Task HandleSaveAsync()
        {
            Log.Debug("Saving the current schedule to NorraRia.");

            if (!DataIsValid())
            {
                SaveState = SaveState.InvalidDataError;
                return;
            }
            
            SaveState = SaveState.Saving;

            var forParsing = false;

            using (await asyncLock.LockAsync())
            {
                if (TimeSlots.Any()) //Since we are not reading site events we can't assume that an empty time set should be stored
                {
                    var timeslots = TimeSlots.Select(ts => ts.GetTimeSlot());
                    var schedule = new Schedule(timeslots.ToImmutableArray(), NotificationEventType,
                                                TimeZoneLocation);
                    forParsing = await scheduleService.SetSiteScheduleForEventAsync(schedule, CancellationToken.None);
                }
                else
                {
                    forParsing = await scheduleService.DeleteSiteScheduleForEventAsync(NotificationEventType, CancellationToken.None);
                }
            }

            // A false service result counts as a failure only when loading succeeded. After a
            // failed fetch (DataRetrieveError true), the state shows Saved whatever the service
            // returns.
            SaveState = IsDataRetrieved && !DataRetrieveError && !forParsing ? SaveState.SavedFailed : SaveState.Saved;
        }

        private bool DataIsValid()
        {
            // Every slot needs at least one day; an empty list passes, because All on no items is
            // true.
            return TimeSlots.All(t => t.GetTimeSlot().Days.Any());
        }

        private void HandleLogOut(object sender, EventArgs e)
        {
            TimeZoneLocation = null;
        }

        /// <summary>
        /// A missing schedule or an empty zone falls back to the local zone and hides it. A stored
        /// zone is shown only when it differs from the local one; for example, a stored zone equal
        /// to the local zone stays hidden.
        /// </summary>
        private void SetTimeZoneLocation(Schedule schedule)
        {
            if (string.IsNullOrEmpty(schedule?.TimeZoneLocation))
            {
                TimeZoneLocation = timeZoneService.LocalTimeZoneLocation;
                ShowTimeZone = false;
                return;
            }

            TimeZoneLocation = schedule.TimeZoneLocation;
            ShowTimeZone = TimeZoneLocation != timeZoneService.LocalTimeZoneLocation;
        }

        /// <summary>
        /// The generated title doubles as the lookup key used by DeletePredefinedSchedule.
        /// </summary>
        private static string CreatePredefinedScheduleName(NotificationEventType notificationEventType) =>
            string.Format(CultureInfo.InvariantCulture,
                          Resources.Notification_Schedule_ExistingScheduleTitle,
                          CreateName(notificationEventType));

        #endregion

        #region Internal types

        /// <summary>
        /// Marker type for the throttled save subject; it carries no data.
        /// </summary>
        private class InternalChangeDetectedNotification
        {
            public InternalChangeDetectedNotification()
            {
            }
        }

        #endregion
    }
}

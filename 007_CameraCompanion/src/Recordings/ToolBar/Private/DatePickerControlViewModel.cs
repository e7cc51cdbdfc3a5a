/*
 * Holds the day shown by the recordings date picker and starts a recording search for that day
 * when the day changes or a refresh is requested. The CurrentDate setter and the next and previous
 * commands all funnel through SetDateAsync, which raises DateChanged and searches on a pool
 * thread. Each new search first cancels the token of the one before it through the shared
 * CancellationTokenSource. OnLoaded creates the key subscriptions and listener, and it must run
 * before OnUnloaded, which disposes them.
 */
namespace CameraCompanion.Recordings.ToolBar.Private
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;

    using global::Common.Extensions;
    using global::Common.KeyboardManagement;

    using CameraCompanion.Recordings.Timeline;

    internal class DatePickerControlViewModel : ViewModelBase, IDatePickerControlViewModel
    {
        private readonly IRecordingSearchService recordingSearchService;
        private readonly Func<IKeyboardListener> keyboardListenerProvider;

        private DateTime currentDate;
        private IDisposable keyboardKeyF5Subscription;
        private IDisposable keyboardKeyDSubscription;
        private IKeyboardListener keyboardListener;

        /// <summary>
        /// This source is replaced, not reset, after each cancel, so a search that has already
        /// started sees its own token cancelled while the next search gets a fresh one.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();

        public DatePickerControlViewModel(IRecordingSearchService recordingSearchService, ITimeSource timeSource,
            Func<IKeyboardListener> keyboardListenerProvider)
        {
            this.recordingSearchService = recordingSearchService;
            this.keyboardListenerProvider = keyboardListenerProvider;

            // The day starts as the time source's local date, with the time of day stripped.
            currentDate = timeSource.GetLocalTime().Date;
            // Next day can run only while IsNextDaySelectable holds, which keeps the picker from
            // moving past today; previous day has no lower limit.
            NextDayCommandAsync = new RelayCommandAsync(NextDayAsync, () => IsNextDaySelectable);
            PreviousDayCommandAsync = new RelayCommandAsync(PreviousDayAsync);
            RefreshCommandAsync = new RelayCommandAsync(RefreshAsync);
        }

        public event EventHandler DateChanged;

        public DateTime TomorrowDate { get { return Get<DateTime>("TomorrowDate"); } private set { Set(value, "TomorrowDate"); } }
        public DateTime CurrentDate
        {
            get
            {
                return currentDate;
            }

            set
            {
                // The setter drops the time of day and does not wait for the search; setting the
                // same day does nothing, because SetDateAsync skips equal dates.
                SetDateAsync(value.Date).FailOnFaulted();
            }
        }

        public bool IsDropDownOpen { get { return Get<bool>("IsDropDownOpen"); } set { Set(value, "IsDropDownOpen"); } }
        public bool IsNextDaySelectable
        {
            get
            {
                // Compares the local CurrentDate with today's local date.
                return CurrentDate < DateTime.Today;
            }
        }

        public string DateString
        {
            get
            {
                return CurrentDate.ToString("ddd dd MMM yyyy");
            }
        }

        public RelayCommandAsync NextDayCommandAsync { get; }
        public RelayCommandAsync PreviousDayCommandAsync { get; }
        public RelayCommandAsync RefreshCommandAsync { get; }

        public override void OnLoaded()
        {
            keyboardListener = keyboardListenerProvider();
            // F5 starts a refresh, with key presses passed through BackOff with a two-second span.
            keyboardKeyF5Subscription = keyboardListener.KeyDownObservable
                .Where(Key.F5)
                .BackOff(TimeSpan.FromSeconds(2))
                .Subscribe(e => RefreshAsync().FailOnFaulted());

            // Ctrl+D toggles the drop-down open or closed.
            keyboardKeyDSubscription = keyboardListener.KeyDownObservable
                .Where(Key.D, ModifierKeys.Control)
                .Subscribe(e => IsDropDownOpen = !IsDropDownOpen);
        }


        public override void OnUnloaded()
        {
            base.OnUnloaded();
            keyboardKeyF5Subscription.Dispose();
            keyboardKeyDSubscription.Dispose();
            keyboardListener.Dispose();
        }

        public async Task RefreshAsync()
        {
            // This is the next local midnight, expressed in UTC.
            TomorrowDate = DateTime.Today.AddDays(1.0).ToUniversalTime();

            CancelOngoingSearches();

            await Task.Run(() =>
            {
                recordingSearchService.Search(GetInterval(CurrentDate), cts.Token);
            });
        }

        /// <summary>
        /// Turns a local calendar day into a UTC interval running from its midnight to the next
        /// midnight. For example, in a zone two hours ahead of UTC, the day starts at 22:00 UTC on
        /// the previous day.
        /// </summary>
        private static DateTimeInterval GetInterval(DateTime day)
        {
            return new DateTimeInterval(
                day.Date.ToUniversalTime(),
                day.Date.AddDays(1.0).ToUniversalTime());
        }

        private void CancelOngoingSearches()
        {
            cts.Cancel();
            cts = new CancellationTokenSource();
        }

        private async Task NextDayAsync()
        {
            await SetDateAsync(CurrentDate.AddDays(1.0));
        }

        private async Task PreviousDayAsync()
        {
            await SetDateAsync(CurrentDate.AddDays(-1.0));
        }

        private async Task SetDateAsync(DateTime newDate)
        {
            // Equal dates skip the notification, the cancel and the search, so repeating a date
            // starts no duplicate search.
            if (currentDate != newDate)
            {
                currentDate = newDate;
                // Notifying before the search lets DateString and IsNextDaySelectable update right
                // away.
                NotifyAllPropertiesChanged();

                CancelOngoingSearches();

                await Task.Run(() =>
                {
                    // DateChanged is raised on the pool thread, before the search starts.
                    OnDateChanged();
                    recordingSearchService.Search(GetInterval(currentDate), cts.Token);
                });
            }
        }

        private void OnDateChanged()
        {
            DateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

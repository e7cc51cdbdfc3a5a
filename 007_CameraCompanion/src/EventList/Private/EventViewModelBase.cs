/*
 * Common base for event list entries: it holds the event's identity and display data and wires
 * four commands to navigation and seen-state changes. Seen and highlight changes are announced
 * through the mediator so other parts can react, and equality compares event identity rather than
 * instances.
 */
using System.Globalization;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.EventList.EventViewModels;
using CameraCompanion.EventList.Navigation;
using CameraCompanion.EventList.Private.EventControl;
using CameraCompanion.Sites;
using Common;
using Common.Mediating;

namespace CameraCompanion.EventList.Private
{
    internal abstract class EventViewModelBase : ViewModelBase,
    IEventViewModel
    {
        private readonly IMediator mediator;
        private readonly IWorkspaceNavigatorService workspaceNavigatorService;

        /// <summary>
        /// The parameters must not be null. The identity values copied here stay fixed afterwards,
        /// while Name and Site can still be set.
        /// </summary>
        protected EventViewModelBase(
            EventViewModelParameters eventViewModelParameters,
            IMediator mediator,
            IWorkspaceNavigatorService workspaceNavigatorService)
        {
            Parameter.RequiresNotNull(eventViewModelParameters);
            this.mediator = mediator;
            this.workspaceNavigatorService = workspaceNavigatorService;

            SerialNumber = eventViewModelParameters.SerialNumber;
            Name = eventViewModelParameters.Name;
            Site = eventViewModelParameters.Site;
            Timestamp = eventViewModelParameters.Timestamp;
            VideoSourceIndex = eventViewModelParameters.VideoSourceIndex;

            GoToLiveViewCommand = new RelayCommandAsync(
                ExecuteGoToLiveViewClickAsync,
                CanExecuteOnClick);
            ClickEventCommand = new RelayCommandAsync(
                ExecuteGoToRecordingsClickAsync,
                CanExecuteOnClick);
            MarkAsSeenCommand = new RelayCommand(
                () => ExecuteMarkEventCommand(true));
            MarkAsUnseenCommand = new RelayCommand(
                () => ExecuteMarkEventCommand(false));

            // Starts unhighlighted, so the first HandleHighlighting call sends its notification.
            Highlighted = false;
        }

        public SerialNumber SerialNumber { get; }

        public string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool Highlighted
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public Site Site
        {
            get { return Get<Site>(); }
            set { Set(value); }
        }

        public uint VideoSourceIndex { get; }

        public System.DateTime Timestamp { get; }

        public bool IsSeen
        {
            get { return Get<bool>(); }
            // Sends a notification with the new value on every assignment, even when the value is
            // unchanged.
            set
            {
                Set(value);
                mediator.NotifyNewData(new EventSeenNotification(this, value));
            }
        }

        public abstract MetadataEventType EventType { get; }

        public System.Windows.Input.ICommand ClickEventCommand { get; }

        public System.Windows.Input.ICommand GoToLiveViewCommand { get; }

        public System.Windows.Input.ICommand MarkAsSeenCommand { get; }

        public System.Windows.Input.ICommand MarkAsUnseenCommand { get; }

        /// <summary>
        /// Opening live view highlights the entry but leaves its seen state alone; with
        /// CancellationToken.None, the navigation cannot be cancelled from here.
        /// </summary>
        public virtual async Task ExecuteGoToLiveViewClickAsync()
        {
            HandleHighlighting();
            await workspaceNavigatorService.NavigateToLiveViewWorkspaceAsync(
                SerialNumber,
                VideoSourceIndex,
                System.Threading.CancellationToken.None,
                Site);
        }

        public virtual async Task ExecuteGoToRecordingsClickAsync()
        {
            HandleHighlighting();
            // The entry is marked seen before navigation starts, so its state changes even if the
            // navigation then fails.
            IsSeen = true;
            await workspaceNavigatorService.NavigateToRecordingWorkspaceAsync(
                SerialNumber,
                VideoSourceIndex,
                Timestamp,
                System.Threading.CancellationToken.None,
                Site);
        }

        /// <summary>
        /// Only a call made while Highlighted is false sends a notification, and the notification
        /// goes out before the flag is set.
        /// </summary>
        public void HandleHighlighting()
        {
            if (!Highlighted)
            {
                mediator.NotifyNewData(new HighlightedEventNotification(this));
                Highlighted = true;
            }
        }

        /// <summary>
        /// Returns true every time, so both navigation commands are never disabled.
        /// </summary>
        public bool CanExecuteOnClick()
        {
            return true;
        }

        public virtual void ExecuteMarkEventCommand(bool isSeen)
        {
            IsSeen = isSeen;
        }

        public override string ToString()
        {
            // Invariant culture keeps this text the same whatever the machine's locale.
            return string.Format(
                CultureInfo.InvariantCulture,
                "[Type: {0}. Serial: {1}. Name: {2}. Time: {3}]",
                EventType,
                SerialNumber,
                Name,
                Timestamp);
        }

        /// <summary>
        /// Works across any IEventViewModel, not just this class: two entries are equal when
        /// timestamp, serial number, video source index, event type and site id all match, whatever
        /// their names or seen state.
        /// </summary>
        public override bool Equals(object obj)
        {
            var eventViewModel = obj as IEventViewModel;
            if (eventViewModel == null)
            {
                return false;
            }

            return (eventViewModel.Timestamp == Timestamp)
                   && (eventViewModel.SerialNumber == SerialNumber)
                   && (eventViewModel.VideoSourceIndex == VideoSourceIndex)
                   && (eventViewModel.EventType == EventType)
                   && (eventViewModel.Site.Id == Site.Id);
        }

        public override int GetHashCode()
        {
            // Hashing on Timestamp alone stays consistent with Equals, because equal entries share
            // a timestamp; entries at the same instant simply share a hash.
            return Timestamp.GetHashCode();
        }
    }
}

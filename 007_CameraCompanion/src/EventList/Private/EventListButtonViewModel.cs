/*
 * Mirrors the event list's enabled state and unseen-event count into two bindable properties, so a
 * button can show them. The two streams are listened to only between OnLoaded and OnUnloaded, and
 * while unloaded the properties keep their last values.
 */
using System;
using System.Reactive.Linq;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.EventList.Private
{
    internal sealed class EventListButtonViewModel : ViewModelBase, IEventListButtonViewModel
    {
        private readonly IEventListViewModel eventListViewModel;
        private IDisposable stateSubscription;
        private IDisposable countSubscription;

        public EventListButtonViewModel(
            IEventListViewModel eventListViewModel)
        {
            this.eventListViewModel = eventListViewModel;
        }

        public bool EventListActive
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public int UnseenEventCount
        {
            get { return Get<int>(); }
            private set { Set(value); }
        }

        public override void OnLoaded()
        {
            stateSubscription = eventListViewModel.EventListStateChanged.Subscribe(
                n =>
                {
                    EventListActive = n.Enabled;
                });
            // The count is taken as sent and is not added up here.
            countSubscription = eventListViewModel.EventListUnseenEventCountUpdated.Subscribe(
                n =>
                {
                    UnseenEventCount = n.Count;
                });
        }

        public override void OnUnloaded()
        {
            // Disposing ends both subscriptions, and clearing the fields makes a second unload do
            // nothing and lets a later OnLoaded subscribe afresh.
            stateSubscription?.Dispose();
            stateSubscription = null;

            countSubscription?.Dispose();
            countSubscription = null;
        }
    }
}

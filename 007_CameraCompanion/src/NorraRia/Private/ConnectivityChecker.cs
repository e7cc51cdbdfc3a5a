/*
 * Turns the raw event-stream connected/disconnected signal into debounced connection
 * notifications. Once Start subscribes to the stream status, a disconnect arms a one-shot
 * ten-second timer. A reconnect before the timer fires cancels it, and nothing is published. If
 * the timer fires, a false notification goes out and the checker marks itself disconnected, so the
 * next reconnect publishes true once. A lock guards the timer field for both the status handler
 * and Stop.
 */
namespace CameraCompanion.NorraRia.Private
{
    using global::NorraRia.Event;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using global::Common.Timers;
    using CameraCompanion.NorraRia.Events;
    using CameraCompanion.NorraRia.Events.Notifications;
    using System;
    using System.Reactive.Subjects;
    using System.Timers;

    [SingleInstance]
    internal class ConnectivityChecker : IConnectivityChecker
    {
        private readonly IEventStreamConnectionStatusNotifier eventStreamConnectionStatusNotifier;
        private readonly Subject<EventStreamConnectionNotification> subject;
        private readonly Func<ITimer> timerProvider;

        private IDisposable connectionSubscription;
        private ITimer timer;
        /// <summary>
        /// Only the timer tick sets this, and only the next Connected status clears it. Stop does
        /// not reset it, so after a restart the first reconnect can still publish true.
        /// </summary>
        private bool inDisconnectedState;

        private readonly object locker = new object();
        /// <summary>
        /// This is the debounce window: a disconnect shorter than this is never reported.
        /// </summary>
        private readonly TimeSpan disconnectedInterval = TimeSpan.FromSeconds(10);

        public ConnectivityChecker(IEventStreamConnectionStatusNotifier eventStreamConnectionStatusNotifier, Func<ITimer> timerProvider)
        {
            this.eventStreamConnectionStatusNotifier = eventStreamConnectionStatusNotifier;
            this.timerProvider = timerProvider;
            this.subject = new Subject<EventStreamConnectionNotification>();
        }

        public IObservable<EventStreamConnectionNotification> ConnectionChanged => subject;

        public void Dispose()
        {
            connectionSubscription?.Dispose();
            subject?.Dispose();
            StopTimer();
        }

        public void Start()
        {
            Log.Info("EventTrace - Started monitoring of Connect connection state");
            connectionSubscription = eventStreamConnectionStatusNotifier.EventStreamConnectionStatus.Subscribe(HandleEventStreamConnectionStatusChanged);
        }

        public void Stop()
        {
            Log.Info("EventTrace - Stopped monitoring of Connect connection state");
            connectionSubscription?.Dispose();
            connectionSubscription = null;
            lock (locker)
            {
                StopTimer();
            }
        }

        private void HandleEventStreamConnectionStatusChanged(EventStreamConnectionStatusNotification notification)
        {
            switch (notification.ConnectionStatus)
            {
                case EventStreamConnectionStatus.Disconnected:
                    Log.Debug("EventTrace - Disconnected status received");
                    // StartTimer ignores repeated Disconnected statuses while a timer exists, so
                    // the ten seconds count from the first disconnect. After the timer has fired,
                    // further disconnects send no second false.
                    lock (locker)
                    {
                        StartTimer();
                    }

                    break;
                case EventStreamConnectionStatus.Connected:
                    Log.Debug("EventTrace - Connected status received");
                    // The flag carries the decision out of the lock, so OnNext and subscriber code
                    // run without holding it.
                    var sendConnected = false;

                    lock (locker)
                    {
                        StopTimer();

                        if (inDisconnectedState)
                        {
                            sendConnected = true;
                            inDisconnectedState = false;
                            Log.Info($"EventTrace - Event stream reconnected after being in disconnected state for more than {disconnectedInterval.TotalSeconds.ToInvariantString()} seconds.");
                        }
                    }

                    if (sendConnected)
                    {
                        subject.OnNext(new EventStreamConnectionNotification(true));
                    }

                    break;
                default:
                    Log.Error($"Unexpected event stream connection status, {EventStreamConnectionStatus.Unknown}.");
                    break;
            }
        }

        private void HandleTimerTick(object sender, EventArgs e)
        {
            // This runs on the timer callback without taking the lock. The timer is not cleared
            // here; it stays assigned until a Connected status or Stop removes it.
            inDisconnectedState = true;
            Log.Warn($"EventTrace - Event stream was disconnected for more than {disconnectedInterval.TotalSeconds.ToInvariantString()} seconds. Sending connection error.");
            subject.OnNext(new EventStreamConnectionNotification(false));
        }

        private void StartTimer()
        {
            // At most one timer exists; a call while one is armed or has already fired does
            // nothing.
            if (timer != null)
            {
                return;
            }

            timer = timerProvider();
            timer.AutoReset = false;
            timer.Tick += HandleTimerTick;
            timer.Interval = disconnectedInterval;
            timer.StartTimer();
        }

        private void StopTimer()
        {
            if (timer == null)
            {
                return;
            }

            // The handler is unhooked first, so a tick raised after this point no longer reaches
            // it.
            timer.Tick -= HandleTimerTick;
            timer.StopTimer();
            timer.Dispose();
            timer = null;
        }
    }
}

/*
 * Starts and stops the event stream listener when the user signs in or out, and forwards each
 * event the listener receives to the connect event receiver as a one-item batch. Start subscribes
 * to account changes and to the listener's event observable. Sign-in starts the listener for the
 * signed-in user's ID, and sign-out starts an asynchronous stop. The pending stop task is kept so
 * that the next start, and Dispose, can wait for it for up to thirty seconds before going on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Event;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Users;
using Common;
using Common.Mediating;
using Common.Telemetry;

namespace CameraCompanion.NorraRia.Events.Private
{
    [SingleInstance]
    internal class EventStreamListenerStarter : IEventStreamListenerStarter, System.IDisposable
    {
        private readonly IMediator mediator;
        private readonly IConnectEventReceiver connectEventReceiver;
        private readonly IEventStreamListener eventStreamListener;

        private bool isRunning;
        private Task? stopTask;
        private readonly object locker = new object();
        private readonly TimeSpan stopWaitDuration = TimeSpan.FromSeconds(30);

        public EventStreamListenerStarter(IMediator mediator, IConnectEventReceiver connectEventReceiver, IEventStreamListener eventStreamListener)
        {
            this.mediator = mediator;
            this.connectEventReceiver = connectEventReceiver;
            this.eventStreamListener = eventStreamListener;
        }

        public void Start()
        {
            mediator.DataObservable<AccountChangedNotification>().Subscribe(HandleAccountChanges);

            lock (locker)
            {
                eventStreamListener.EventReceived.Subscribe(e =>
                {
                    connectEventReceiver.ProcessEventInformation(new[] {e});
                });
            }
        }

        public void Dispose()
        {
            StopPolling();
            // Wait returns false on timeout, which logs a warning. With no stop task, the
            // null-coalescing yields false and nothing is logged.
            if (!stopTask?.Wait(stopWaitDuration) ?? false)
            {
                Log.Warn("Timeout when waiting for task to complete.");
            }

            if (stopTask?.Exception != null)
            {
                Track.NonfatalException(stopTask.Exception, new TrackData());
            }

            eventStreamListener.Dispose();
        }

        private void HandleAccountChanges(AccountChangedNotification notification)
        {
            switch (notification.Action)
            {
                case AccountChangedAction.SignedIn:
                    StartPolling(notification.NorraRiaUser.Id);
                    break;
                case AccountChangedAction.SigningOut:
                    break;
                case AccountChangedAction.SignedOut:
                    StopPolling();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notification));
            }
        }

        private void StartPolling(string userId)
        {
            lock (locker)
            {
                if (isRunning)
                {
                    return;
                }

                isRunning = true;
                // A stop left over from a previous sign-out must finish before the listener is
                // started again. If it has not finished within thirty seconds, a warning is logged
                // and the start goes ahead anyway.
                if (!stopTask?.Wait(stopWaitDuration) ?? false)
                {
                    Log.Warn("Timeout when waiting for task to complete.");
                }

                stopTask = null;

                Task.Run(() => eventStreamListener.StartAsync(userId)).FailOnFaulted();
            }
        }

        private void StopPolling()
        {
            lock (locker)
            {
                // Without a running listener there is nothing to stop, so repeated sign-outs
                // create no further stop tasks.
                if (!isRunning)
                {
                    return;
                }

                isRunning = false;

                stopTask = Task.Run(() => eventStreamListener.StopAsync());
                stopTask.FailOnFaulted();
            }
        }
    }
}

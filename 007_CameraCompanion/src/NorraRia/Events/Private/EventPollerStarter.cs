/*
 * Starts and stops the event poller in response to account sign-in and sign-out notifications from
 * the mediator. Start only subscribes; polling begins on SignedIn and runs on a background task
 * with its own cancellation source. It ends on SignedOut or Dispose. A lock guards the running
 * flag, the token source and the task, so starts and stops do not interleave.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Users;
using Common;
using Common.Mediating;

namespace CameraCompanion.NorraRia.Events.Private
{
    [SingleInstance]
    internal class EventPollerStarter : IEventPollerStarter, System.IDisposable
    {
        private readonly IMediator mediator;
        private readonly IEventPoller eventPoller;

        private bool isRunning;
        private Task? pollingTask;
        private CancellationTokenSource? cts;

        private readonly object locker = new object();

        public EventPollerStarter(IMediator mediator, IEventPoller eventPoller)
        {
            this.mediator = mediator;
            this.eventPoller = eventPoller;
        }

        public void Start()
        {
            mediator.DataObservable<AccountChangedNotification>().Subscribe(HandleAccountChanges);
        }

        public void Dispose()
        {
            StopPolling();
        }

        private void HandleAccountChanges(AccountChangedNotification notification)
        {
            switch (notification.Action)
            {
                case AccountChangedAction.SignedIn:
                    StartPolling();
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

        private void StartPolling()
        {
            lock (locker)
            {
                // A second SignedIn while polling is ignored, so only one poll loop runs at a
                // time.
                if (isRunning)
                {
                    return;
                }

                isRunning = true;
                cts = new CancellationTokenSource();

                var token = cts.Token;
                pollingTask = Task.Run(() => eventPoller.StartAsync(token));
                pollingTask.FailOnFaulted();
            }
        }

        private void StopPolling()
        {
            lock (locker)
            {
                isRunning = false;

                // The token is cancelled before the source is disposed, so the running loop sees
                // the request.
                cts?.Cancel();
                cts?.Dispose();
                cts = null;

                // Blocks, while holding the lock, until the poll loop finishes after cancellation.
                // A stop with no running task just clears the fields.
                pollingTask?.Wait();

                pollingTask = null;
            }
        }
    }
}

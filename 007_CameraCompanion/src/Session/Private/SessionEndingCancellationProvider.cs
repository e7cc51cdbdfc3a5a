/*
 * Hands out CancellationTokenSource instances that cancel themselves when the session notifier
 * reports an Ending notification. Start builds one shared replaying observable fed by
 * SessionChanged. Each source from Create subscribes to it through a filter for Ending, and each
 * source drops that subscription in its own Dispose. Start must run before Create, since Create
 * passes the observable that Start assigns.
 */
using System;
using System.Threading;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Session.Notifications;
using Common.ReactiveExtensions;
using System.Reactive.Linq;
using Telvonex.Core.DependencyInjection;
using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Session.Private
{
    [SingleInstance]
    internal class SessionEndingCancellationProvider : IAutoStartedPlugin, IDisposable, ISessionEndingCancellationProvider
    {
        private readonly ISessionNotifier sessionNotifier;
        private IDisposable sessionSubscription;
        private ReplayOnceObservable<SessionNotification> replayOnceObservable;

        public SessionEndingCancellationProvider(ISessionNotifier sessionNotifier)
        {
            this.sessionNotifier = sessionNotifier;
        }

        /// <summary>
        /// Keeps the latest session notification so that a source created after an Ending
        /// notification is still cancelled.
        /// </summary>
        public void Start()
        {
            replayOnceObservable = new ReplayOnceObservable<SessionNotification>();
            sessionSubscription = sessionNotifier.SessionChanged.Subscribe(replayOnceObservable);
        }

        public void Dispose()
        {
            replayOnceObservable?.Dispose();
            sessionSubscription?.Dispose();
        }

        public CancellationTokenSource Create()
        {
            // The caller owns the returned source and must dispose it to remove its subscription
            // from the shared observable.
            return new SessionEndingCancellationTokenSource(replayOnceObservable);
        }

        internal class SessionEndingCancellationTokenSource : CancellationTokenSource
        {
            private readonly IDisposable subscription;
            private bool isDisposed;
            private readonly object syncLock = new object();

            public SessionEndingCancellationTokenSource(IObservable<SessionNotification> observable)
            {
                // Only Ending notifications reach the callback; Started and other types leave the
                // token untouched.
                subscription = observable
                    .Where(n => n.SessionNotificationType == SessionNotificationType.Ending)
                    .Subscribe(n =>
                    {
                        lock (syncLock)
                        {
                            if (isDisposed)
                            {
                                return;
                            }

                            // Cancel runs inside the lock, so registered token callbacks execute
                            // while syncLock is held; a repeated Ending notification calls Cancel
                            // again, which has no further effect.
                            Cancel();
                        }
                    });
            }

            protected override void Dispose(bool disposing)
            {
                // The flag is set under the same lock the cancel callback uses, so an in-flight
                // callback either finishes first or sees the source as disposed; the base dispose
                // runs only after that.
                lock (syncLock)
                {
                    isDisposed = true;
                    subscription?.Dispose();
                }
                base.Dispose(disposing);
            }
        }
    }
}

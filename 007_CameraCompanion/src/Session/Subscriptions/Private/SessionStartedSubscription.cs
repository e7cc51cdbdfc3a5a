/*
 * Gives consumers an observable of only the Started notifications from the session notifier. Each
 * call to GetObservable builds a new filter over SessionChanged, and the class keeps no state
 * besides the notifier.
 */
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Session.Notifications;
using System;
using System.Reactive.Linq;

namespace CameraCompanion.Session.Subscriptions.Private
{
    internal class SessionStartedSubscription : ISessionStartedSubscription
    {
        private readonly ISessionNotifier sessionNotifier;

        public SessionStartedSubscription(ISessionNotifier sessionNotifier)
        {
            this.sessionNotifier = sessionNotifier;
        }

        public IObservable<SessionNotification> GetObservable()
        {
            return sessionNotifier.SessionChanged.Where(n => n.SessionNotificationType == SessionNotificationType.Started);
        }
    }
}

/*
 * Passes each session notification given to Notify straight to the current subscribers of
 * SessionChanged through a plain subject, which keeps no history, so a later subscriber misses
 * earlier notifications.
 */
using System;
using System.Reactive.Subjects;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Session.Private
{
    [SingleInstance]
    internal class SessionMediator : ISessionNotifier, ISessionPublisher
    {
        public IObservable<SessionNotification> SessionChanged => subject;

        public void Notify(SessionNotification deviceNotification)
        {
            subject.OnNext(deviceNotification);
        }

        public void Dispose()
        {
            subject.Dispose();
        }

        private readonly Subject<SessionNotification> subject = new();
    }
}

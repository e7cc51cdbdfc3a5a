/*
 * Relays refresh-token state changes: each Notify call wraps the state in a
 * RefreshTokenChangedNotification and pushes it to subscribers of RefreshTokenChangedObservable.
 * Pushing through a Subject is synchronous, so subscribers run on the caller's thread before
 * Notify returns.
 */
using System;
using System.Reactive.Subjects;
using CameraCompanion.NorraRia.Events.Notifications;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    [SingleInstance]
    internal class SessionNoLongerValidEventNotifier : ISessionNoLongerValidNotifier, IRefreshTokenChangedObserver, IDisposable
    {
        private readonly Subject<RefreshTokenChangedNotification> subject;

        public SessionNoLongerValidEventNotifier()
        {
            subject = new Subject<RefreshTokenChangedNotification>();
        }

        public IObservable<RefreshTokenChangedNotification> RefreshTokenChangedObservable => subject;

        public void Dispose()
        {
            subject.Dispose();
        }

        public void Notify(RefreshTokenChangedState state)
        {
            subject.OnNext(new RefreshTokenChangedNotification(state));
        }
    }
}

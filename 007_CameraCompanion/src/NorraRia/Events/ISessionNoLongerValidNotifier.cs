/*
 * Pairs a Notify method taking a RefreshTokenChangedState with an observable of
 * RefreshTokenChangedNotification values.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    internal interface ISessionNoLongerValidNotifier
    {
        IObservable<RefreshTokenChangedNotification> RefreshTokenChangedObservable { get; }

        void Notify(RefreshTokenChangedState state);
    }
}

/*
 * Gives subscribers an observable of refresh token changed notifications; it declares nothing
 * else.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events.Private
{
    internal interface IRefreshTokenChangedObserver
    {
        IObservable<RefreshTokenChangedNotification> RefreshTokenChangedObservable { get; }
    }
}

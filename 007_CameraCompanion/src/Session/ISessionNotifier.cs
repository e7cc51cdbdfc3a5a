using System;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Session
{
    /// <summary>
    /// Notifies when the session status is changed.
    /// </summary>
    public interface ISessionNotifier
    {
        /// <summary>
        /// Emits a notification when the session starts or begins ending.
        /// </summary>
        IObservable<SessionNotification> SessionChanged { get; }
    }
}

using System;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Session
{
    /// <summary>
    /// Service that publishes <see cref="SessionDeviceNotification"/>s from <see cref="ISiteSessionService"/> and <see cref="ISessionDeviceProvider"/>.
    /// </summary>
    public interface ISessionDeviceNotifier
    {
        /// <summary>
        /// Raised when an info has been loaded or reloaded for session <see cref="Common.SerialNumber"/>.
        /// </summary>
        IObservable<SessionDeviceNotification> SessionDeviceChanged { get; }

        /// <summary>
        /// Raised when the cached devices are loaded for a site session.
        /// </summary>
        IObservable<SessionDevicesLoadedNotification> SessionDevicesLoaded { get; }
    }
}

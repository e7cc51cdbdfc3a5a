using System;

namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// Tells when the connection to the cloud service's event stream is lost or back (ConnectivityChecker).
    /// </summary>
    public interface IEventStreamConnectionNotifier
    {
        IObservable<EventStreamConnectionNotification> ConnectionChanged { get; }
    }
}

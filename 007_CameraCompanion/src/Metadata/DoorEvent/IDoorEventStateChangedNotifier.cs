using System;

namespace CameraCompanion.Metadata.DoorEvent
{
    /// <summary>
    /// Notifies of metadata events that have been sent on a metadata stream for door state changes.
    /// </summary>
    public interface IDoorEventStateChangedNotifier
    {
        /// <summary>
        /// Consumers subscribe here; IDoorEventStatePublisher is where the values come from.
        /// </summary>
        IObservable<DoorEventNotification> DoorEventChanged { get; }
    }
}

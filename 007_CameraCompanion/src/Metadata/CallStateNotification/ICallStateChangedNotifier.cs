using System;

namespace CameraCompanion.Metadata.CallStateNotification
{
    /// <summary>
    /// Notifies of received events for call state changes.
    /// </summary>
    public interface ICallStateChangedNotifier
    {
        /// <summary>
        /// Consumers subscribe here; ICallStatePublisher is where the values come from.
        /// </summary>
        IObservable<CallStateChangedNotification> CallStateChanged { get; }
    }
}

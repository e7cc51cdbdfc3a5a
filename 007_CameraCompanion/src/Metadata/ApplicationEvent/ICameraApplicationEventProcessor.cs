using System;

namespace CameraCompanion.Metadata.ApplicationEvent
{
    /// <summary>
    /// Parses and notifies stream change events for camera applications.
    /// </summary>
    internal interface ICameraApplicationEventProcessor
    {
        /// <summary>
        /// Emits one notification for each parsed camera application event.
        /// </summary>
        IObservable<CameraApplicationEventNotification> EventReceived { get; }
    }
}

using System;

namespace CameraCompanion.Metadata.VisualConfirmationEvent
{
    /// <summary>
    /// Parses and notifies events regarding visual confirmation for door calls.
    /// If a proximity sensor on the camera sees movement in front of the door station the visual confirmation stream is started.
    /// </summary>
    internal interface IVisualConfirmationEventProcessor
    {
        /// <summary>
        /// Each event tells that the visual confirmation stream should start or change.
        /// </summary>
        IObservable<VisualConfirmationEventNotification> VisualConfirmationEventReceived { get; }
    }
}

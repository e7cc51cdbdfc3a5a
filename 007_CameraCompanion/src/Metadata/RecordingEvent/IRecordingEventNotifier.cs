using System;

namespace CameraCompanion.Metadata.RecordingEvent
{
    /// <summary>
    /// Notifies of changes in continuous recordings.
    /// </summary>
    internal interface IRecordingEventNotifier
    {
        /// <summary>
        /// Emits changes in continuous recording, each with a RecordingState.
        /// </summary>
        IObservable<ContinuousRecordingEvent> ContinuousRecordingStateChanged { get; }
    }
}

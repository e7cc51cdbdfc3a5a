/*
 * Declares reporting a continuous recording state change for a device serial number.
 */
using Common;

namespace CameraCompanion.Metadata.RecordingEvent.Private
{
    internal interface IRecordingEventReciever
    {
        void NotifyContinuousRecordingStateChanged(SerialNumber serialNumber, RecordingState recordingState);
    }
}

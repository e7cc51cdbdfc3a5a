using Common;

using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Metadata.RecordingEvent
{
    /// <summary>
    /// Represent a continuous recording state change event for notification purposes.
    /// </summary>
    public class ContinuousRecordingEvent
    {
        /// <param name="serialNumber">The serial number of the camera.</param>
        /// <param name="recordingState">The state indicating if the recording is active.</param>
        public ContinuousRecordingEvent(SerialNumber serialNumber, RecordingState recordingState)
        {
            // The serial number must not be blank; it is checked via its string form.
            RequiresNotNullOrWhiteSpace((string)serialNumber);
            SerialNumber = serialNumber;
            RecordingState = recordingState;
        }

        /// <summary>
        /// The serial number of the camera.
        /// </summary>
        public SerialNumber SerialNumber { get; }
        /// <summary>
        /// The state indicating if the recording is active.
        /// </summary>
        public RecordingState RecordingState { get; }
    }
}

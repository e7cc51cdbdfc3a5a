using CameraCompanion.Recordings.ActionRules;

namespace CameraCompanion.Recordings.Profiles.MotionSelection
{
    /// <summary>
    /// Whether the camera has a PIR sensor, and the motion recording type configured now.
    /// </summary>
    public class MotionSelectionControlViewModelParameters
    {
        public MotionSelectionControlViewModelParameters(bool hasPirSupport, RecordingType recordingType)
        {
            this.HasPirSupport = hasPirSupport;
            this.RecordingType = recordingType;
        }

        public bool HasPirSupport { get; }

        public RecordingType RecordingType { get; }
    }
}

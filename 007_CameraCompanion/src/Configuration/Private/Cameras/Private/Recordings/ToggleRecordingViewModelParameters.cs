/*
 * An immutable bundle that pairs a camera with the recording mode a toggle-recording view model
 * controls.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings;

internal class ToggleRecordingViewModelParameters
{
    public ToggleRecordingViewModelParameters(CameraId cameraId, RecordingMode recordingMode)
    {
        // Construction fails for CameraId.None, so every instance refers to a real camera id.
        Parameter.Requires(cameraId != CameraId.None);

        this.CameraId = cameraId;
        RecordingMode = recordingMode;
    }

    public CameraId CameraId { get; }

    public RecordingMode RecordingMode { get; }
}

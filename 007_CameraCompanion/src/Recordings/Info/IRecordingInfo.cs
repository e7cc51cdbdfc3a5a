/*
 * Pairs a camera id with the RecordingMode used for that camera.
 */
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Info
{
    public interface IRecordingInfo
    {
        CameraId CameraId { get; }
        RecordingMode RecordingMode { get; }
    }
}

/*
 * Shows the recording profile dialog for the camera with a given CameraId and RecordingMode,
 * asynchronously.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings.ProfileDialog
{
    internal interface IProfileDialogService
    {
        Task ShowProfileDialogAsync(CameraId cameraId, RecordingMode recordingMode);
    }
}

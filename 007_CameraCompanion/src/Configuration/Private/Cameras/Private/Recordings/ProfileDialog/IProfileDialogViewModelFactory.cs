/*
 * Builds a profile dialog view model for a camera and recording mode; the result may be null, so
 * callers must check it.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.Profiles;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings.ProfileDialog
{
    internal interface IProfileDialogViewModelFactory
    {
        Task<IProfileDialogViewModel?> TryCreateProfileDialogViewModelAsync( Camera camera, RecordingMode recordingMode);
    }
}

/*
 * A view model exposing, read-only, whether recording is active.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings
{
    internal interface IToggleRecordingViewModel
    {
        bool IsActive { get; }
    }
}

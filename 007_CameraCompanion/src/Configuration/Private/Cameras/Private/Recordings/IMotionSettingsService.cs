/*
 * Same signature as the continuous settings service: updates a camera's record configuration from
 * an IProfileDialogViewModel.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Profiles;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings
{
    internal interface IMotionSettingsService
    {
        Task UpdateRecordConfigurationAsync(Camera camera, IProfileDialogViewModel profileDialogViewModel);
    }
}

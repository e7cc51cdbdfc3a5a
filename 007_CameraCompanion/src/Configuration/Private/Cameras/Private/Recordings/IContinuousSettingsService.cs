/*
 * Updates a camera's record configuration from the values of an IProfileDialogViewModel; awaited,
 * returning no result.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Profiles;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings
{
    internal interface IContinuousSettingsService
    {
        Task UpdateRecordConfigurationAsync(Camera camera, IProfileDialogViewModel profileDialogViewModel);
    }
}

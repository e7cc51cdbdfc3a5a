/*
 * A light control view model that is given an updated camera to take in asynchronously.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.Light
{
    internal interface ILightControlViewModel
    {
        Task UpdateCameraAsync(Camera updatedCamera);
    }
}

using System.Threading.Tasks;
using CameraCompanion.Cameras;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.Light
{
    internal interface ILightControlViewModel : IViewModelBase
    {
        Task UpdateCameraAsync(Camera updatedCamera);
    }
}

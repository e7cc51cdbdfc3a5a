using Telvonex.UI.Mvvm;

namespace CameraCompanion.Cameras.AddCameras
{
    internal interface IUnlockDeviceViewModel : IViewModelBase
    {
    }
}

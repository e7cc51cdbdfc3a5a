using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Storage
{
    internal interface IStorageDetailsViewModel : IViewModelBase
    {
    }
}

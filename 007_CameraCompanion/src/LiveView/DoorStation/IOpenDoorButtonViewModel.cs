using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IOpenDoorButtonViewModel : IViewModelBase
    {
    }
}

using CameraCompanion.NorraRia.CloudBridge;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView
{
    internal interface IOverlayViewModel : IViewModelBase
    {
        CloudBridgeDeviceStatus Status { get; }
    }
}

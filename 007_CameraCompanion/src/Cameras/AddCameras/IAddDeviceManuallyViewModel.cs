using CameraCompanion.SetupWizard.Discovery;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Cameras.AddCameras
{
    internal interface IAddDeviceManuallyViewModel : IDialogViewModelBase
    {
        DiscoveredDevice? Device { get; set; }
    }
}

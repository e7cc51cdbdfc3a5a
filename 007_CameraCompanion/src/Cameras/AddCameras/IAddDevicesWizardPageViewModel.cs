using CameraCompanion.Wizard;

namespace CameraCompanion.Cameras.AddCameras
{
    internal interface IAddDevicesWizardPageViewModel : IWizardPage
    {
    }
}

using CameraCompanion.Wizard;

namespace CameraCompanion.Cameras.AddCameras
{
    /// <summary>
    /// Implemented by AddDevicesWizardPageViewModel.
    /// </summary>
    internal interface IAddDevicesWizardPageViewModel : IWizardPage
    {
    }
}

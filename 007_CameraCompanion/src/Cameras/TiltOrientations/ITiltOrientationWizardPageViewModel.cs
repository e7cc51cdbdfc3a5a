using CameraCompanion.Wizard;

namespace CameraCompanion.Cameras.TiltOrientations
{
    internal interface ITiltOrientationWizardPageViewModel : IWizardPage
    {
    }
}

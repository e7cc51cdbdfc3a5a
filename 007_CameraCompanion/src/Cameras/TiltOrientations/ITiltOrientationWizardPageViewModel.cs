/*
 * Wizard page contract for the tilt orientation page; it adds no members.
 */
using CameraCompanion.Wizard;

namespace CameraCompanion.Cameras.TiltOrientations
{
    internal interface ITiltOrientationWizardPageViewModel : IWizardPage
    {
    }
}

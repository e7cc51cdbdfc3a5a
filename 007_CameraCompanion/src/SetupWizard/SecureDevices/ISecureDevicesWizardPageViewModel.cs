/*
 * A wizard page interface with no members of its own.
 */
using CameraCompanion.Wizard;
namespace CameraCompanion.SetupWizard.SecureDevices
{
    internal interface ISecureDevicesWizardPageViewModel : IWizardPage
    {
    }
}

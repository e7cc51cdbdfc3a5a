/*
 * Wizard page interface that declares nothing beyond IWizardPage itself.
 */
using CameraCompanion.Wizard;
namespace CameraCompanion.SetupWizard.ReadyToInstall
{
    internal interface IReadyToInstallWizardPageViewModel : IWizardPage
    {
    }
}

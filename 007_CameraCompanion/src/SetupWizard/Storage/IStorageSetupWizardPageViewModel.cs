using CameraCompanion.Wizard;
namespace CameraCompanion.SetupWizard.Storage
{
    /// <summary>
    /// Implemented by StorageSetupWizardPageViewModel.
    /// </summary>
    internal interface IStorageSetupWizardPageViewModel : IWizardPage
    {
    }
}

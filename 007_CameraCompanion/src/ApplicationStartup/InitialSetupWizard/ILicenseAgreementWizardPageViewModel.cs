using CameraCompanion.Wizard;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard
{
    /// <summary>
    /// The first-time setup page that shows the licence agreement.
    /// </summary>
    internal interface ILicenseAgreementWizardPageViewModel : IWizardPage
    {
    }
}

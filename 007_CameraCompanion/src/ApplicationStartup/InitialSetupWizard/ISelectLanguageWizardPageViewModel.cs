using CameraCompanion.Wizard;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard
{
    /// <summary>
    /// The first-time setup page that selects the language.
    /// </summary>
    internal interface ISelectLanguageWizardPageViewModel : IWizardPage
    {
    }
}

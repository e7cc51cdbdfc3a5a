using CameraCompanion.ApplicationStartup.InitialSetupWizard.Private;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard
{
    /// <summary>
    /// Gives which pages of the first-time setup wizard are due.
    /// </summary>
    internal interface IInitialSetupWizardFlagsRetriever
    {
        InitialSetupWizardFlags InitialSetupWizardFlags { get; }
    }
}

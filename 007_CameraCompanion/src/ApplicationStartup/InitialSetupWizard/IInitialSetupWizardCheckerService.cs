namespace CameraCompanion.ApplicationStartup.InitialSetupWizard
{
    /// <summary>
    /// Tells whether the first-time setup wizard must be shown.
    /// </summary>
    internal interface IInitialSetupWizardCheckerService
    {
        bool ShouldShowInitialSetupWizard();
    }
}

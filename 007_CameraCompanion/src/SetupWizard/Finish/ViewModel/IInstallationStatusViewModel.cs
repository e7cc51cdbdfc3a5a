namespace CameraCompanion.SetupWizard.Finish.ViewModel
{
    /// <summary>
    /// Implemented by InstallationStatusViewModel.
    /// </summary>
    internal interface IInstallationStatusViewModel
    {
    }
}

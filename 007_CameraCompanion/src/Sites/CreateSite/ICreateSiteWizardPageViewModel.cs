namespace CameraCompanion.Sites.CreateSite
{
    /// <summary>
    /// Implemented by CreateSiteWizardPageViewModel.
    /// </summary>
    internal interface ICreateSiteWizardPageViewModel
    {
    }
}

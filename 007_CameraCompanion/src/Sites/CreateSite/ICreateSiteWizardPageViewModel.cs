using CameraCompanion.Wizard;
namespace CameraCompanion.Sites.CreateSite
{
    /// <summary>
    /// Implemented by CreateSiteWizardPageViewModel.
    /// </summary>
    internal interface ICreateSiteWizardPageViewModel : IWizardPage
    {
    }
}

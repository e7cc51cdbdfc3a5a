/*
 * A wizard page interface that adds no members of its own.
 */
using CameraCompanion.Wizard;
namespace CameraCompanion.SetupWizard.Finish.ViewModel
{
    internal interface IFinishWizardPageViewModel : IWizardPage
    {
    }
}

/*
 * Opens a wizard of the given type and returns a nullable bool.
 */
namespace CameraCompanion.Wizard
{
    internal interface IWizardService
    {
        bool? OpenWizard(WizardType wizardType);
    }
}

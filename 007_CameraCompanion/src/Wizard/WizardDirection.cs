/*
 * Gives the navigation direction passed to IWizardPage.ActivateAsync.
 */
namespace CameraCompanion.Wizard
{
    public enum WizardDirection
    {
        Forward,
        Backwards
    }
}

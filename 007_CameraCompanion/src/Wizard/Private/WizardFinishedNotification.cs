/*
 * A forward navigation notification that carries no configuration result.
 */
namespace CameraCompanion.Wizard.Private
{
    internal sealed class WizardFinishedNotification : WizardNavigationNotification
    {
        public WizardFinishedNotification() : base(WizardDirection.Forward, null)
        {
        }
    }
}

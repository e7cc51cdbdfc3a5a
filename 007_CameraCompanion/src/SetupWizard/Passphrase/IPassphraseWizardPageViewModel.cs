/*
 * A wizard page that also exposes a passphrase string, for reading only.
 */
using CameraCompanion.Wizard;
namespace CameraCompanion.SetupWizard.Passphrase
{
    internal interface IPassphraseWizardPageViewModel : IWizardPage
    {
        string Passphrase { get; }
    }
}

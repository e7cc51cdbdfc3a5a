/*
 * Passphrase outcomes; NoAction, being first, is the default value.
 */
namespace CameraCompanion.SetupWizard.Passphrase
{
    enum EncryptionAction
    {
        NoAction,
        NewPassphrase,
        UseCurrentPassphrase,
        NotSupported,
        Error
    }
}

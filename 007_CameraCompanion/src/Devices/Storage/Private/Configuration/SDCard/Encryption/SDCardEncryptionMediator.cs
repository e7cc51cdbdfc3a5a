/*
 * Holds the most recently chosen SD card encryption action and passphrase, so one component
 * records them through the setter interface and another reads them through the getter interface.
 * The single-instance attribute lets every consumer see the same values.
 */
extern alias externalTelvonexCore;
using externalTelvonexCore::Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption;

[SingleInstance]
internal class SDCardEncryptionMediator : ISDCardEncryptionMediatorSetter, ISDCardEncryptionMediatorGetter
{
    private EncryptionAction encryptionAction;

    private string passphrase;

    public void SetSDCardEncryptionInfo(EncryptionAction newEncryptionAction, string newPassphrase = null)
    {
        encryptionAction = newEncryptionAction;
        // Both fields are overwritten on every call, so omitting the passphrase clears an earlier
        // one to null.
        passphrase = newPassphrase;
    }

    public EncryptionAction GetSDCardEncryptionAction()
    {
        return encryptionAction;
    }

    public string GetSDCardPassphrase()
    {
        return passphrase;
    }
}

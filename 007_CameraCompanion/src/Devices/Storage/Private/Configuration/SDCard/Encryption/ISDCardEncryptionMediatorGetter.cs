/*
 * Read side of the SD card encryption choice: the action and the passphrase.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption
{
    interface ISDCardEncryptionMediatorGetter
    {
        EncryptionAction GetSDCardEncryptionAction();
        string GetSDCardPassphrase();
    }
}

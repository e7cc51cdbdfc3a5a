/*
 * Write side of the SD card encryption choice: stores an action together with its passphrase.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption
{
    interface ISDCardEncryptionMediatorSetter
    {
        void SetSDCardEncryptionInfo(EncryptionAction encryptionAction, string passphrase);
    }
}

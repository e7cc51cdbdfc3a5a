/*
 * SD card encryption choices; Nothing is first and so the default value.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard.Encryption
{
    enum EncryptionAction
    {
        Nothing,
        Enable,
        Disable
    }
}

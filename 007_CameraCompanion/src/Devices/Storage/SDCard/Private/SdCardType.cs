/*
 * Classifies an SD card; Unknown is first and so the default value.
 */
namespace CameraCompanion.Devices.Storage.SDCard.Private
{
    public enum SdCardType
    {
        Unknown,
        TelvonexSdCard,
        ThirdPartySdCard
    }
}

/*
 * Builds raw NTP data and extracts a millisecond count from it.
 */
namespace CameraCompanion.Devices.TimeSettings.Private.Ntp
{
    interface INtpDataService
    {
        byte[] CreateNtpData();
        ulong ExtractMilliseconds(byte[] ntpData);
    }
}

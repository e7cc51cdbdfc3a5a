/*
 * Checks whether the NTP server name in use is valid.
 */
namespace Common.System
{
    public interface INtpValidator
    {
        bool IsNtpServerValid(string ntpServerInUse);
    }
}

/*
 * Read-only application string naming the NTP server. The class is marked with the SingleInstance
 * attribute.
 */
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Devices.TimeSettings.Private.Ntp;
using Common.Settings;

namespace CameraCompanion.Settings
{
    [SingleInstance]
    internal class NtpServer : ApplicationReadOnlySetting<string>, INtpServerSetting
    {
        public NtpServer() : base("ntp.vendor.example")
        {
        }
    }
}

/*
 * A read-only string setting for the NTP server, exposed for reading only.
 */
using Common.Settings;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Settings
{
    internal interface INtpServerSetting : IReadSetting<string>
    {
    }
}

/*
 * Boolean application setting for sending telemetry, whose default value, passed to the base, is
 * true.
 */
using CameraCompanion.Settings;
using Common.Settings;

namespace CameraCompanion.Telemetry.Private
{
    internal class SendTelemetrySetting : ApplicationSetting<bool>, ISendTelemetrySetting
    {
        public SendTelemetrySetting() : base(true)
        {
        }
    }
}

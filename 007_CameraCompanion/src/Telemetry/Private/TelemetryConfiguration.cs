/*
 * Decides whether telemetry may be sent by combining two settings. Both are read on every access
 * of SendTelemetry, so a change to either setting applies at the next check.
 */
using CameraCompanion.Settings;
using Common.Telemetry;

namespace CameraCompanion.Telemetry.Private
{
    internal class TelemetryConfiguration : ITelemetryConfiguration
    {
        private readonly INorraRiaEnvironmentSetting norraRiaEnvironmentSetting;
        private readonly ISendTelemetrySetting sendTelemetrySetting;

        public TelemetryConfiguration(INorraRiaEnvironmentSetting norraRiaEnvironmentSetting, ISendTelemetrySetting sendTelemetrySetting)
        {
            this.norraRiaEnvironmentSetting = norraRiaEnvironmentSetting;
            this.sendTelemetrySetting = sendTelemetrySetting;
        }

        /// <summary>
        /// True only when the environment setting still equals its own default and sending is
        /// switched on. A non-default environment disables sending even when sendTelemetrySetting
        /// is true.
        /// </summary>
        public bool SendTelemetry => norraRiaEnvironmentSetting.Value == norraRiaEnvironmentSetting.DefaultValue && sendTelemetrySetting.Value;
    }
}

using Common.Telemetry;
using Telvonex.Telemetry;

namespace CameraCompanion.Telemetry.Private
{
    /// <summary>
    /// Switches the telemetry instance that Track sends through. The choice is the one the
    /// configuration reads, so enabling sends again only where the configuration allows it.
    /// </summary>
    internal class TelemetrySettingService : ITelemetrySettingService
    {
        private readonly ITelemetryConfiguration telemetryConfiguration;
        private readonly ITelemetryInstance telemetryInstance;

        public TelemetrySettingService(ITelemetryConfiguration telemetryConfiguration, ITelemetryInstance telemetryInstance)
        {
            this.telemetryConfiguration = telemetryConfiguration;
            this.telemetryInstance = telemetryInstance;
        }

        public bool IsEnabled => telemetryConfiguration.SendTelemetry;

        public void Enable()
        {
            telemetryInstance.Disable(!telemetryConfiguration.SendTelemetry);
        }

        public void Disable()
        {
            telemetryInstance.Disable(true);
        }
    }
}

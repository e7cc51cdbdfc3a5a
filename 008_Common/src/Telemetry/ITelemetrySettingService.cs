/*
 * Turns telemetry on or off and reports whether it is enabled.
 */
namespace Common.Telemetry
{
    public interface ITelemetrySettingService
    {
        bool IsEnabled { get; }

        void Enable();

        void Disable();
    }
}

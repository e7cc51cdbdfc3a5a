/*
 * Exposes whether telemetry should be sent.
 */
namespace Common.Telemetry
{
    public interface ITelemetryConfiguration
    {
        bool SendTelemetry { get; }
    }
}

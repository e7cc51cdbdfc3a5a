/*
 * Single-method contract that passes one telemetry notification on.
 */
namespace NorraRia.Telemetry
{
    internal interface ITelemetryPublisher
    {
        void Notify(TelemetryNotification notification);
    }
}

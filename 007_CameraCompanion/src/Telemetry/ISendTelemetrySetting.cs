using Common.Settings;

namespace CameraCompanion.Telemetry
{
    /// <summary>
    /// Whether telemetry is sent.
    /// </summary>
    internal interface ISendTelemetrySetting : IReadWriteSetting<bool>
    {
    }
}

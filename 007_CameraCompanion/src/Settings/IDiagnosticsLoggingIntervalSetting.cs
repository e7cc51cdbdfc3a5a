using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// How often, in seconds, the diagnostics are logged.
    /// </summary>
    internal interface IDiagnosticsLoggingIntervalSetting : IReadSetting<int>
    {
    }
}

using Common.Settings;

namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    /// <summary>
    /// How often, in seconds, the diagnostics are logged.
    /// </summary>
    internal interface IDiagnosticsLoggingIntervalSetting : IReadSetting<int>
    {
    }
}

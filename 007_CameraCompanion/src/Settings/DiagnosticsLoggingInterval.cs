/*
 * Read-only application integer for the diagnostics logging interval, seeded with 600000.
 */
using CameraCompanion.ApplicationStartup.Services.Private.Diagnostics;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class DiagnosticsLoggingInterval : ApplicationReadOnlySetting<int>, IDiagnosticsLoggingIntervalSetting
    {
        public DiagnosticsLoggingInterval() : base(600000)
        {
        }
    }
}

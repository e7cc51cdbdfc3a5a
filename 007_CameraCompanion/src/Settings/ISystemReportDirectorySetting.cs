using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user folder for system reports.
    /// </summary>
    internal interface ISystemReportDirectorySetting : IReadWriteSetting<string>
    {
    }
}

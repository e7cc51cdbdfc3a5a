/*
 * Stored string setting, both read and written, for the system report directory.
 */
using Common.Settings;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
    internal interface ISystemReportDirectorySetting : IReadWriteSetting<string>
    {
    }
}

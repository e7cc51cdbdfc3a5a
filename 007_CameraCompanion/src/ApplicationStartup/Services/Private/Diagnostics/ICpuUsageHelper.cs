namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    /// <summary>
    /// Reads the system's and this process's processor times.
    /// </summary>
    internal interface ICpuUsageHelper
    {
        SystemTimingInfo GetSystemTimes();

        ProcessTimingInfo GetCurrentProcessTimeInfo();
    }
}

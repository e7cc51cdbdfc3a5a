namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    /// <summary>
    /// Measures the processor usage since the previous call.
    /// </summary>
    internal interface ICpuUsage
    {
        CpuUsageCallInfo GetCpuUsage(CpuUsageCallHistory callHistory);
    }
}

/*
 * Immutable snapshot of system and process CPU times plus the UTC time they were taken.
 * CpuUsage.GetCpuUsage returns it, and it is passed back into the next call as the baseline for
 * the differences.
 */
namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    using System;

    internal class CpuUsageCallHistory
    {
        public CpuUsageCallHistory(
            SystemTimingInfo previousSystemTimingInfo,
            ProcessTimingInfo previousProcessTimingInfo,
            DateTime lastTimeCalled)
        {
            this.PreviousSystemTimingInfo = previousSystemTimingInfo;
            this.PreviousProcessTimingInfo = previousProcessTimingInfo;
            LastTimeCalled = lastTimeCalled;
        }

        public SystemTimingInfo PreviousSystemTimingInfo { get; }

        public ProcessTimingInfo PreviousProcessTimingInfo { get; }

        public DateTime LastTimeCalled { get; }
    }
}

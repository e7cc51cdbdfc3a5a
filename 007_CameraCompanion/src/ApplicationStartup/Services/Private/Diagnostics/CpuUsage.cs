/*
 * Turns two snapshots of cumulative CPU times into load percentages. Each call reads system and
 * process timings and compares them with the snapshot in the given history. It returns the result
 * together with a new history for the next call, and a null history yields only a baseline.
 */
namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    using System;
    using Telvonex.Core;

    internal class CpuUsage : ICpuUsage
    {
        private readonly ICpuUsageHelper _cpuUsageHelper;
        private readonly ITimeSource _timeSource;

        public CpuUsage(ICpuUsageHelper cpuUsageHelper, ITimeSource timeSource)
        {
            _cpuUsageHelper = cpuUsageHelper;
            _timeSource = timeSource;
        }

        public CpuUsageCallInfo GetCpuUsage(CpuUsageCallHistory callHistory)
        {
            var systemTimings = _cpuUsageHelper.GetSystemTimes();
            var processTimings = _cpuUsageHelper.GetCurrentProcessTimeInfo();

            if (systemTimings == null || processTimings == null)
            {
                // The given history is passed back unchanged, so the next successful call measures
                // from the last good snapshot.
                return new CpuUsageCallInfo(null, callHistory);
            }
            var callTimeStamp = _timeSource.GetUtcTime();
            CpuUsageCallResult result = null;

            if (callHistory != null)
            {
                var systemKernelDiff = systemTimings.KernelTime.Subtract(callHistory.PreviousSystemTimingInfo.KernelTime);
                var systemUserDiff = systemTimings.UserTime.Subtract(callHistory.PreviousSystemTimingInfo.UserTime);

                var systemTotal =  systemKernelDiff + systemUserDiff;

                var processKernelDiff = processTimings.KernelTime.Subtract(callHistory.PreviousProcessTimingInfo.KernelTime);
                var processUserDiff = processTimings.UserTime.Subtract(callHistory.PreviousProcessTimingInfo.UserTime);

                var processTotal = processKernelDiff + processUserDiff;

                var systemIdle = systemTimings.IdleTime.Subtract(callHistory.PreviousSystemTimingInfo.IdleTime);
                // Zero kernel plus user time since the last snapshot would divide by zero, so the
                // result stays null while the history still advances.
                if (systemTotal.TotalMilliseconds > 0)
                {
                    var interval = callTimeStamp.Subtract(callHistory.LastTimeCalled);

                    // Example: idle grew by 3 s and kernel plus user by 10 s, so total load is 100
                    // - 30 = 70%. A process that used 2 s gets 20%, which is a share of all
                    // processors' time.
                    var totalLoad = 100.0 - (100.0 * systemIdle.Ticks / systemTotal.Ticks);
                    var processLoad =  100.0 * processTotal.Ticks / systemTotal.Ticks;

                    result = new CpuUsageCallResult(totalLoad, processLoad, interval);
                }
            }

            var history = new CpuUsageCallHistory(systemTimings, processTimings, callTimeStamp);
            return new CpuUsageCallInfo(result, history);
        }
    }
}

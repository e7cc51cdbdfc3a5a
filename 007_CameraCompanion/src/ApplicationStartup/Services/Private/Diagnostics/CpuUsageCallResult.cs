namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    using System;

    /// <summary>
    /// The result of a CPU load on the form of a percent a total CPU load and a process CPU load.
    /// </summary>
    internal class CpuUsageCallResult
    {
        /// <summary>
        /// Loads are percentages. TotalLoad is 0 to 100 and ProcessLoad is a share of all
        /// processors' time.
        /// </summary>
        public CpuUsageCallResult(double totalLoad, double processLoad, TimeSpan interval)
        {
            TotalLoad = totalLoad;
            ProcessLoad = processLoad;
            Interval = interval;
        }

        public double TotalLoad { get; private set; }

        public double ProcessLoad { get; private set; }

        public TimeSpan Interval { get; private set; }
    }
}

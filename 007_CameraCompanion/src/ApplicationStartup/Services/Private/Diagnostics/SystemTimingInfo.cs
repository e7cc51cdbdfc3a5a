namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    using System;

    /// <summary>
    /// Totals summed across all processors since boot; only differences between two samples are
    /// meaningful.
    /// </summary>
    internal class SystemTimingInfo
    {
        public SystemTimingInfo(TimeSpan idleTime, TimeSpan kernelTime, TimeSpan userTime)
        {
            IdleTime = idleTime;
            KernelTime = kernelTime;
            UserTime = userTime;
        }

        /// <summary>
        ///     Gets the idle time consumed over all processors.
        /// </summary>
        public TimeSpan IdleTime { get; private set; }

        /// <summary>
        ///     Gets the time the processors have spent on kernel code, over all processors.
        /// </summary>
        public TimeSpan KernelTime { get; private set; }

        /// <summary>
        ///     Gets the time the processors have spent executing non-kernel code, over all processors.
        /// </summary>
        public TimeSpan UserTime { get; private set; }
    }
}

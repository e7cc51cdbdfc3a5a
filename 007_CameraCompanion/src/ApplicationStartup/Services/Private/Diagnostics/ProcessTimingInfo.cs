namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    using System;

    internal class ProcessTimingInfo
    {
        /// <summary>
        /// ExitTime is null while the process runs. Kernel and user times are totals since the
        /// process started.
        /// </summary>
        public ProcessTimingInfo(DateTime creationTime, DateTime? exitTime, TimeSpan kernelTime, TimeSpan userTime)
        {
            CreationTime = creationTime;
            ExitTime = exitTime;
            KernelTime = kernelTime;
            UserTime = userTime;
        }

        /// <summary>
        ///     Gets the being executing time for the app.
        /// </summary>
        public DateTime CreationTime { get; private set; }

        /// <summary>
        ///     Gets the exit time for the app. The exit time or null if app is still running.
        /// </summary>
        public DateTime? ExitTime { get; private set; }

        /// <summary>
        ///     Gets the current kernel used by the app.
        /// </summary>
        public TimeSpan KernelTime { get; private set; }

        /// <summary>
        ///     Gets the current user time used by the app.
        /// </summary>
        public TimeSpan UserTime { get; private set; }
    }
}

namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    /// <summary>
    ///     A result from a <see cref="ICpuUsage"/> call.
    /// </summary>
    internal class CpuUsageCallInfo
    {
        /// <summary>
        ///     Initialize a new <see cref="CpuUsageCallInfo"/>.
        /// </summary>
        /// <param name="result">The CPU load the last time method was called. Same as with the call history
        /// <see langword="null"/> if the call history is <see langword="null"/>.</param>
        /// <param name="history">a new history to be sent in to the next call.</param>
        public CpuUsageCallInfo(CpuUsageCallResult result, CpuUsageCallHistory history)
        {
            // Result is null on the first call, on a failed read or when no time passed. History
            // is never null after a successful read.
            Result = result;
            CallHistory = history;
        }

        /// <summary>
        ///     return a new CPU load value.
        /// </summary>
        public CpuUsageCallResult Result { get; private set; }

        /// <summary>
        ///     returns a new history to be sent in to the next call.
        /// </summary>
        public CpuUsageCallHistory CallHistory { get; private set; }
    }
}

using System;
using System.Threading;

namespace Common.System
{
    /// <summary>
    /// TimeSource implementation.
    /// </summary>
    public class TimeSource : ITimeSource
    {
        /// <summary>
        /// Gets the local time info.
        /// </summary>
        public TimeZoneInfo LocalTimeZoneInfo => TimeZoneInfo.Local;

        /// <summary>
        /// Gets the local time.
        /// </summary>
        /// <returns>Local time.</returns>
        public DateTime GetLocalTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Gets the utc time.
        /// </summary>
        /// <returns>UTC time.</returns>
        public DateTime GetUtcTime()
        {
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Creates a cancellation source which cancels after the specifies time span.
        /// </summary>
        /// <param name="dueTime">The time after which the cancellation should occur.</param>
        /// <returns>A configured un-cancelled cancellation token source.</returns>
        public CancellationTokenSource CreateCtsCanceledAfter(TimeSpan dueTime)
        {
            // Ownership passes to the caller only once CancelAfter has succeeded; setting the
            // local to null first stops the finally block from disposing the source being
            // returned.
            CancellationTokenSource cancellationTokenSource = null;
            try
            {
                cancellationTokenSource = new CancellationTokenSource();
                cancellationTokenSource.CancelAfter(dueTime);
                var retVal = cancellationTokenSource;
                cancellationTokenSource = null;
                return retVal;
            }
            finally
            {
                // This disposes the source only when CancelAfter threw, for example with an
                // out-of-range time, so a failed call does not leave a source undisposed.
                cancellationTokenSource?.Dispose();
            }
        }
    }
}

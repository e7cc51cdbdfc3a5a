using System;

namespace Common.ExecutionTime
{
    /// <summary>
    /// A simple stopwatch that can keep track of the total time since the 
    /// stopwatch has been created and the time since the last time it was
    /// checked.
    /// </summary>
    public interface IExecutionTimer : IDisposable
    {
        /// <summary>
        /// An elapsed counter that resets itself every time it is called.
        /// </summary>
        TimeSpan GetElapsed();

        /// <summary>
        /// Total time since the stopwatch has been created.
        /// </summary>
        TimeSpan GetTotalTime();
    }
}

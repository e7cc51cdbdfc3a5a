/*
 * A Stopwatch-backed timer that starts on construction and stops on dispose. GetElapsed returns
 * the time since its previous call, and GetTotalTime returns the whole run.
 */
using System;
using System.Diagnostics;

namespace Common.ExecutionTime.Private
{
    internal class ExecutionTimer : IExecutionTimer
    {
        private readonly Stopwatch stopwatch = new Stopwatch();
        private long timeSinceElapsedWasCalled;
        
        public ExecutionTimer() => this.stopwatch.Start();
        
        public void Dispose() => this.stopwatch.Stop();

        public TimeSpan GetElapsed()
        {
            // Example: calls at 100 ms and 250 ms return 100 ms, then 150 ms. The first call
            // measures from construction, because the field starts at zero.
            long lastTimeChecked = this.timeSinceElapsedWasCalled;

            this.timeSinceElapsedWasCalled = this.stopwatch.ElapsedMilliseconds;

            return TimeSpan.FromMilliseconds(this.timeSinceElapsedWasCalled - lastTimeChecked);
        }

        public TimeSpan GetTotalTime() => TimeSpan.FromMilliseconds(this.stopwatch.ElapsedMilliseconds);
    }
}

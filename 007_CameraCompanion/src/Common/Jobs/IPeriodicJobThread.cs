/*
 * Starts an async action repeated with a given time between polls, and stops it.
 */
using System.Threading.Tasks;
using System.Threading;
using System;

namespace CameraCompanion.Common.Jobs
{
    internal interface IPeriodicJobThread
    {
        void Start(TimeSpan timeBetweenPolls, Func<CancellationToken, Task> action);
        void Stop();
    }
}

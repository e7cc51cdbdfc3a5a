/*
 * Gives callers an Rx IScheduler on which to run or observe their reactive work.
 */
using System.Reactive.Concurrency;

namespace CameraCompanion.Common.UI.Scheduling.UI.Scheduling
{
    /// <summary>
    /// Implemented by DispatcherSchedulerProvider.
    /// </summary>
    internal interface ISchedulerProvider
    {
        IScheduler GetScheduler();
    }
}

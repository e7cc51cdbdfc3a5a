/*
 * Supplies the Rx scheduler of the dispatcher current on the calling thread, so work scheduled on
 * it runs there.
 */
using System.Reactive.Concurrency;

namespace CameraCompanion.Common.UI.Scheduling.UI.Scheduling
{
    internal class DispatcherSchedulerProvider : ISchedulerProvider
    {
        public IScheduler GetScheduler()
        {
            return DispatcherScheduler.Current;
        }
    }
}

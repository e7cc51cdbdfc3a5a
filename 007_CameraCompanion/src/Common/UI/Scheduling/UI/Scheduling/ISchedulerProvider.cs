using System.Reactive.Concurrency;

namespace CameraCompanion.Common.UI.Scheduling.UI.Scheduling
{
    internal interface ISchedulerProvider
    {
        IScheduler GetScheduler();
    }
}

using System;

namespace CameraCompanion.ApplicationStartup.Services
{
    /// <summary>
    /// A stream of events that starts or stops a task.
    /// </summary>
    public interface ISubscription<T>
    {
        IObservable<T> GetObservable();
    }
}

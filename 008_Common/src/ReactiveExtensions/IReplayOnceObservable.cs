using System;
using System.Reactive.Subjects;

namespace Common.ReactiveExtensions
{
    /// <summary>
    /// A subject that replays at most the latest value to each new subscriber.
    /// </summary>
    public interface IReplayOnceObservable<T> : ISubject<T>, IDisposable
    {
    }
}

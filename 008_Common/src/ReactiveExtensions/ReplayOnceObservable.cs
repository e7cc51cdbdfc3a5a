/*
 * Wraps a ReplaySubject with buffer size one, so each new subscriber at once receives the latest
 * value, if any, and then live values. The second constructor puts an initial value in that
 * buffer.
 */
using System;
using System.Reactive.Subjects;

namespace Common.ReactiveExtensions
{
    public sealed class ReplayOnceObservable<T> : IReplayOnceObservable<T>
    {
        /// <summary>
        /// Only the newest value is kept. Example: after OnNext(1) and OnNext(2), a new subscriber
        /// receives only 2.
        /// </summary>
        private readonly ReplaySubject<T> innerSubject = new ReplaySubject<T>(1);

        public ReplayOnceObservable()
        {
        }

        public ReplayOnceObservable(T initialValue)
        {
            innerSubject = new ReplaySubject<T>(1);
            innerSubject.OnNext(initialValue);
        }

        public void OnNext(T value)
        {
            innerSubject.OnNext(value);
        }

        public void OnError(Exception error)
        {
            innerSubject.OnError(error);
        }

        public void OnCompleted()
        {
            innerSubject.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return innerSubject.Subscribe(observer);
        }

        public void Dispose()
        {
            innerSubject.Dispose();
        }
    }
}

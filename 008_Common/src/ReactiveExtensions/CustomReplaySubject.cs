/*
 * A subject that, on each subscription, first pushes whatever the generator yields at that moment
 * and then forwards live notifications from an inner Subject. Nothing is buffered, so the replayed
 * values are recomputed for every subscriber.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace Common.ReactiveExtensions
{
    public sealed class CustomReplaySubject<T> : ISubject<T>
    {
        private readonly Func<IEnumerable<T>> notificationGenerator;
        private readonly Subject<T> innerSubject = new Subject<T>();

        public CustomReplaySubject(Func<IEnumerable<T>> notificationGenerator)
        {
            this.notificationGenerator = notificationGenerator;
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

        /// <summary>
        /// The generator runs synchronously on the subscribing thread before the inner
        /// subscription. Live values sent while the loop runs are not delivered to this observer
        /// unless the generator yields them.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            foreach (T notification in notificationGenerator())
            {
                observer.OnNext(notification);
            }

            return innerSubject.Subscribe(observer);
        }

        public void Dispose()
        {
            innerSubject.Dispose();
        }
    }
}

/*
 * A subject that keeps the latest value per key, as chosen by keySelector, and replays those
 * values to each new subscriber before forwarding live notifications. ClearKey removes one key,
 * while OnCompleted and Dispose remove all. Replay follows the concurrent dictionary's enumeration
 * order, not the arrival order.
 */
using System;
using System.Collections.Concurrent;
using System.Reactive.Subjects;

namespace Common.ReactiveExtensions.Private
{
    internal sealed class DistinctReplaySubject<TSource, TKey> : IDistinctReplaySubject<TSource, TKey>
    {
        private readonly Func<TSource, TKey> keySelector;
        private readonly Subject<TSource> innerSubject = new Subject<TSource>();
        private readonly ConcurrentDictionary<TKey, TSource> values = new ConcurrentDictionary<TKey, TSource>();

        public DistinctReplaySubject(Func<TSource, TKey> keySelector)
        {
            this.keySelector = keySelector;
        }

        public void OnNext(TSource value)
        {
            // Overwrites any earlier value with the same key. Example: with key Id, sending (1,a)
            // then (1,b) leaves only (1,b) for replay.
            values[keySelector(value)] = value;
            innerSubject.OnNext(value);
        }

        public void OnError(Exception error)
        {
            innerSubject.OnError(error);
        }

        public void OnCompleted()
        {
            // Cleared before completing, so a later subscriber gets no replay, only completion.
            // OnError leaves stored values in place.
            values.Clear();
            innerSubject.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<TSource> observer)
        {
            Replay(observer);
            return innerSubject.Subscribe(observer);
        }

        /// <inheritdoc />
        public void ClearKey(TKey key)
        {
            // A key that is not present is ignored.
            values.TryRemove(key, out _);
        }

        public void Dispose()
        {
            values.Clear();
            innerSubject.Dispose();
        }

        private void Replay(IObserver<TSource> observer)
        {
            foreach (TSource notification in values.Values)
            {
                observer.OnNext(notification);
            }
        }
    }
}

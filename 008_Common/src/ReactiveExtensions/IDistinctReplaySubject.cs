/*
 * A disposable subject of TSource values with a ClearKey operation that takes a TKey.
 */
using System;
using System.Reactive.Subjects;

namespace Common.ReactiveExtensions
{
    public interface IDistinctReplaySubject<TSource, in TKey> : ISubject<TSource>, IDisposable
    {
        void ClearKey(TKey key);
    }
}

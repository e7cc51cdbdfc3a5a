/*
 * Creates a DistinctReplaySubject; TSource is given on the class and TKey is inferred from the key
 * selector.
 */
using System;
using Common.ReactiveExtensions.Private;

namespace Common.ReactiveExtensions
{
    public static class DistinctReplaySubjectFactory<TSource>
    {
        public static IDistinctReplaySubject<TSource, TKey> Create<TKey>(Func<TSource, TKey> keySelector)
        {
            return new DistinctReplaySubject<TSource, TKey>(keySelector);
        }
    }
}

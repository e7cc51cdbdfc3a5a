using System.Reactive.Subjects;

namespace Common.ReactiveExtensions
{
    public interface IDistinctReplaySubject<TSource, in TKey> : ISubject<TSource>
    {
        /// <summary>
        /// Forgets what was kept for the key.
        /// </summary>
        void ClearKey(TKey key);
    }
}

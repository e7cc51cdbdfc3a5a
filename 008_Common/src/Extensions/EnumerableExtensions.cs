using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Common.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// A read-only copy of the sequence, taken now.
        /// </summary>
        public static IReadOnlyList<T> ToReadOnlyList<T>(this IEnumerable<T> source)
        {
            return source.ToList().AsReadOnly();
        }

        /// <summary>
        /// True when every item gives the same key (also for an empty sequence).
        /// </summary>
        public static bool AreEqualBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            return source.Select(keySelector).Distinct().Count() <= 1;
        }

        /// <summary>
        /// The item that wins every pairwise choice of <paramref name="choose"/>, or the default for an empty sequence.
        /// </summary>
        public static T MaxOrDefault<T>(this IEnumerable<T> source, Func<T, T, T> choose)
        {
            using (var enumerator = source.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    return default(T);
                }

                var best = enumerator.Current;
                while (enumerator.MoveNext())
                {
                    best = choose(best, enumerator.Current);
                }

                return best;
            }
        }

        /// <summary>
        /// Runs the selector for one item after the other, each awaited before the next starts, and joins the results in order.
        /// </summary>
        public static async Task<IEnumerable<TResult>> SelectManyAsync<T, TResult>(this IEnumerable<T> source, Func<T, Task<IEnumerable<TResult>>> selector)
        {
            var results = new List<TResult>();
            foreach (var item in source)
            {
                results.AddRange(await selector(item).ConfigureAwait(false));
            }

            return results;
        }
    }
}

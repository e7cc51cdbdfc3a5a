// Stand-in for the maker's Telvonex.Core library (not part of this commit): Distinct by an equality
// predicate, from namespace System.Linq where its callers find it.
namespace System.Linq
{
    using System.Collections.Generic;

    public static class DistinctExtensions
    {
        /// <summary>
        /// The items in order, leaving out each item that the predicate finds equal to one kept
        /// before it.
        /// </summary>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source, Func<T, T, bool> equals)
        {
            var kept = new List<T>();
            foreach (T item in source)
            {
                if (!kept.Any(other => equals(other, item)))
                {
                    kept.Add(item);
                    yield return item;
                }
            }
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace CameraCompanion
{
    /// <summary>
    /// Collection helpers that the program's files call from every namespace below CameraCompanion.
    /// </summary>
    internal static class IEnumerableExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }
    }
}

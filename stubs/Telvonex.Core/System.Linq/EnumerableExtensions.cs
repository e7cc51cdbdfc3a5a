// Stand-in for the maker's Telvonex.Core library (not part of this commit): sequence helpers its
// callers use from namespace System.Linq: a match by predicate, its index, and a name not yet taken.
namespace System.Linq
{
    using System.Collections.Generic;
    using System.Globalization;

    public static class EnumerableExtensions
    {
        public static bool Contains<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source.Any(predicate);
        }

        /// <summary>
        /// The index of the first item that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (T item in source)
            {
                if (predicate(item))
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        /// <summary>
        /// The name itself when no taken name equals it (ignoring case), else the name with the
        /// lowest number from 2 up appended after a space that none equals.
        /// </summary>
        public static string GetUniqueName(this IEnumerable<string> takenNames, string name)
        {
            var taken = new HashSet<string>(takenNames, StringComparer.OrdinalIgnoreCase);
            if (!taken.Contains(name))
            {
                return name;
            }

            for (int number = 2; ; number++)
            {
                string candidate = name + " " + number.ToString(CultureInfo.InvariantCulture);
                if (!taken.Contains(candidate))
                {
                    return candidate;
                }
            }
        }
    }
}

using System;

namespace Common.System
{
    /// <summary>
    /// Max and min between two objects.
    /// </summary>
    public static class Compare
    {
        /// <summary>
        /// Returns the maximum between two objects.
        /// </summary>
        /// <typeparam name="T">Object which must implement IComparable.</typeparam>
        /// <param name="first">The first object to compare with.</param>
        /// <param name="second">The second object to compare with.</param>
        /// <returns>The bigger of the two objects.</returns>
        public static T Max<T>(T first, T second) where T : IComparable<T>
        {
            // On a tie the second argument is returned, so when two values compare equal the
            // result is always the second instance, not the first.
            return first.CompareTo(second) <= 0 ? second : first;
        }

        /// <summary>
        /// Returns the minimum between two objects.
        /// </summary>
        /// <typeparam name="T">Object which must implement IComparable.</typeparam>
        /// <param name="first">The first object to compare with.</param>
        /// <param name="second">The second object to compare with.</param>
        /// <returns>The smaller og the two objects.</returns>
        public static T Min<T>(T first, T second) where T : IComparable<T>
        {
            // On a tie the second argument is returned here as well, matching Max, so Min and Max
            // of equal values give back the same instance.
            return first.CompareTo(second) >= 0 ? second : first;
        }
    }
}

namespace System
{
    /// <summary>
    /// This class extends the <see cref="string"/> implementation.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Determines whether this string contains a specified string using a <see cref="StringComparison"/>.
        /// </summary>
        /// <param name="source">This source</param>
        /// <param name="other">The other string</param>
        /// <param name="comparison">Type of string comparison</param>
        /// <returns>True if this string contains the other string using the specified comparison; otherwise, False.</returns>
        public static bool Contains(this string source, string other, StringComparison comparison)
        {
            // A null source throws here. An empty other string always matches at index 0, so the
            // result is true.
            return source.IndexOf(other, comparison) >= 0;
        }

        /// <summary>
        /// Determines whether this string is equal to another using a <see cref="StringComparison.OrdinalIgnoreCase"/>.
        /// </summary>
        /// <param name="source">This source</param>
        /// <param name="other">The other string</param>
        /// <returns>True if this string is equal to the other string using the specified ordinal comparison; otherwise, False.</returns>
        public static bool EqualsIgnoreCase(this string source, string other)
        {
            // The static string.Equals form accepts a null source, and two nulls compare equal.
            return string.Equals(source, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}

using System.Globalization;
using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace System
{
    /// <summary>
    /// This class contains extensions methods for string formatting.
    /// </summary>
    public static class StringFormatExtensions
    {
        /// <summary>
        /// Replaces each format item in a specified string with the string representation of a corresponding object in a specified array.
        /// A parameter supplies culture-specific formatting information.
        /// The string representation of the supplied argument is built using <see cref="CultureInfo.InvariantCulture"/>.
        /// </summary>
        /// <param name="source">An <see cref="IFormattable"/></param>
        /// <param name="values">An object array that contains zero or more objects to format.</param>
        /// <returns>A copy of format in which the format items have been replaced by the string representation of the corresponding objects in args.</returns>
        [StringFormatMethod("source")]
        public static string FormatInvariant(this string source, params object[] values)
        {
            // Invariant culture keeps numbers and dates stable for logs, protocols and files, for
            // example 1.5 stays "1.5" on a comma-decimal machine.
            return string.Format(CultureInfo.InvariantCulture, source, values);
        }

        /// <summary>
        /// Creates a string representation of this <see cref="FormattableString"/> instance based on the invariant culture.
        /// </summary>
        /// <param name="source">An <see cref="FormattableString"/></param>
        /// <returns>The string representation of this <see cref="FormattableString" /> instance based on the invariant culture.</returns>
        [StringFormatMethod("source")]
        public static string FormatInvariant(this FormattableString source)
        {
            return source.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats for display in the user's current culture, unlike FormatInvariant.
        /// </summary>
        [StringFormatMethod("source")]
        public static string FormatUI(this string source, params object[] values)
        {
            // Regex.Unescape turns escape sequences such as "\n" written literally in the source
            // into real characters before formatting. A malformed escape makes it throw.
            return string.Format(CultureInfo.CurrentCulture, Regex.Unescape(source), values);
        }
    }
}

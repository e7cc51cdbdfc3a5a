using System;
using System.Globalization;

namespace CameraCompanion
{
    /// <summary>
    /// String helpers that the program's files call on resource texts and device values from every
    /// namespace below CameraCompanion.
    /// </summary>
    internal static class CompanionStringExtensions
    {
        /// <summary>
        /// Fills in a resource text's placeholders for display, in the culture the user interface
        /// shows.
        /// </summary>
        public static string FormatUI(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentUICulture, format, args);
        }

        public static bool EqualsIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}

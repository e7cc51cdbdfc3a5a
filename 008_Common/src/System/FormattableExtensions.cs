using System.Globalization;
using Telvonex.Core.Contracts;

namespace System
{
    /// <summary>
    /// This class contains extensions methods for <see cref="IFormattable"/>
    /// </summary>
    public static class FormattableExtensions
    {
        /// <summary>
        /// Converts the value of the current <see cref="IFormattable"/> object to its equivalent string representation
        /// using the <see cref="CultureInfo.InvariantCulture"/>
        /// </summary>
        /// <returns>The string representation of the value of this instance, based upon invariant culture</returns>
        public static string ToInvariantString(this IFormattable source)
        {
            // Throws before formatting, so a null receiver fails here rather than with a
            // NullReferenceException inside ToString.
            Parameter.RequiresNotNull(source);

            // An empty format string asks for the type's general format, the same text a plain
            // ToString gives, only culture-fixed.
            return source.ToString(String.Empty, CultureInfo.InvariantCulture);
        }
    }
}

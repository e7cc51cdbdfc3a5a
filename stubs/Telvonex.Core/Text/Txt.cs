// Stand-in for the maker's Telvonex.Core library (not part of this commit): culture-invariant text
// for logs, exception messages and command lines.
namespace Telvonex.Core.Text
{
    using System;
    using System.Globalization;

    public static class Txt
    {
        /// <summary>
        /// The interpolated string formatted with the invariant culture.
        /// </summary>
        public static string I(FormattableString text) => text.ToString(CultureInfo.InvariantCulture);
    }
}

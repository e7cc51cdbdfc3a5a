namespace Telvonex.MediaEngine.Utility
{
    using System;
    using System.Linq;

    /// <summary>
    /// Text helpers of the engine.
    /// </summary>
    internal static class Txt
    {
        /// <summary>
        /// Joins the interpolated parts, each formatted with the invariant culture, so that log
        /// lines read the same on every locale.
        /// </summary>
        public static string Invariant(params FormattableString[] parts)
        {
            return string.Concat(parts.Select(FormattableString.Invariant));
        }
    }
}

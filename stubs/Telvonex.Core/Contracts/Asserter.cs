// Stand-in for the maker's Telvonex.Core library (not part of this commit): assertions on the
// program's own state; a failed one throws.
namespace Telvonex.Core.Contracts
{
    using System;
    using System.Globalization;

    public static class Asserter
    {
        public static void Requires(bool condition, string message = null)
        {
            if (!condition)
            {
                throw FailException(message ?? "Assertion failed.");
            }
        }

        public static void Fail(string format, params object[] args)
        {
            throw FailException(format, args);
        }

        /// <summary>
        /// The exception that a failed assertion throws, for callers that throw it themselves.
        /// </summary>
        public static Exception FailException(string format, params object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            return new InvalidOperationException(message);
        }
    }
}

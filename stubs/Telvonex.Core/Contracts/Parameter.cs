// Stand-in for Telvonex.Core.Contracts.Parameter of the maker's core library (not part of this commit):
// the argument guards that the parts call; each returns what it checked (ParameterExtensions has the
// extension forms).
namespace Telvonex.Core.Contracts
{
    using System;
    using System.Globalization;
    using System.Runtime.CompilerServices;

    public static class Parameter
    {
        public static T RequiresNotNull<T>(T value, [CallerArgumentExpression("value")] string parameterName = null)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }

            return value;
        }

        public static string RequiresNotNullOrWhiteSpace(string value, [CallerArgumentExpression("value")] string parameterName = null)
        {
            RequiresNotNull(value, parameterName);
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("The value must not be empty or white space.", parameterName);
            }

            return value;
        }

        public static bool Requires(bool condition, [CallerArgumentExpression("condition")] string message = null)
        {
            if (!condition)
            {
                throw new ArgumentException(message);
            }

            return condition;
        }

        /// <summary>
        /// The same check with a message whose placeholders are filled from args.
        /// </summary>
        public static bool Requires(bool condition, string format, params object[] args)
        {
            return Requires(condition, string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }
}

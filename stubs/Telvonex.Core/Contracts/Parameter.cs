// Stand-in for Telvonex.Core.Contracts.Parameter of the maker's core library (not part of this commit):
// the argument guards that the parts call.
namespace Telvonex.Core.Contracts
{
    using System;
    using System.Runtime.CompilerServices;

    public static class Parameter
    {
        public static void RequiresNotNull<T>(T value, [CallerArgumentExpression("value")] string parameterName = null)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        public static void RequiresNotNullOrWhiteSpace(string value, [CallerArgumentExpression("value")] string parameterName = null)
        {
            RequiresNotNull(value, parameterName);
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("The value must not be empty or white space.", parameterName);
            }
        }

        public static void Requires(bool condition, [CallerArgumentExpression("condition")] string message = null)
        {
            if (!condition)
            {
                throw new ArgumentException(message);
            }
        }
    }
}

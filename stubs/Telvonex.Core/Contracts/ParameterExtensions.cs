// Stand-in for the maker's Telvonex.Core library (not part of this commit): the guards of Parameter as
// extension methods. They stand apart because `using static Parameter` imports no extension method
// as a plain name, and the parts call the guards both ways.
namespace Telvonex.Core.Contracts
{
    using System.Runtime.CompilerServices;

    public static class ParameterExtensions
    {
        public static T RequiresNotNull<T>(this T value, [CallerArgumentExpression("value")] string parameterName = null)
        {
            return Parameter.RequiresNotNull(value, parameterName);
        }

        public static string RequiresNotNullOrWhiteSpace(this string value, [CallerArgumentExpression("value")] string parameterName = null)
        {
            return Parameter.RequiresNotNullOrWhiteSpace(value, parameterName);
        }

        /// <summary>
        /// The value, after the same check as <see cref="Parameter.RequiresNotNull{T}"/>.
        /// </summary>
        public static T CheckIsNotNull<T>(this T value, [CallerArgumentExpression("value")] string parameterName = null)
        {
            return Parameter.RequiresNotNull(value, parameterName);
        }
    }
}

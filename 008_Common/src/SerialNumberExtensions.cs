using System.Runtime.CompilerServices;
using Telvonex.Core.Contracts;

namespace Common
{
    /// <summary>
    /// The argument guard for a serial number, as callers write it for strings.
    /// </summary>
    public static class SerialNumberExtensions
    {
        public static SerialNumber RequiresNotNullOrWhiteSpace(this SerialNumber value, [CallerArgumentExpression("value")] string parameterName = null)
        {
            Parameter.RequiresNotNullOrWhiteSpace(value, parameterName);
            return value;
        }
    }
}

/*
 * Follows an exception's InnerException chain to its deepest link. A null argument is rejected,
 * and an exception with no inner exception is returned as it is.
 */
using System;
using Telvonex.Core.Contracts;

namespace NorraRia.Extensions
{
    public static class ExceptionExtensions
    {
        public static Exception MostInnerException(this Exception exception)
        {
            Parameter.RequiresNotNull(exception);

            while (exception.InnerException != null)
            {
                exception = exception.InnerException;
            }

            return exception;
        }
    }
}

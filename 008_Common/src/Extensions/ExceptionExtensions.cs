using System;

namespace Common.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// True when the exception is not of the type (nor derived from it).
        /// </summary>
        public static bool IsNot<T>(this Exception exception)
            where T : Exception
        {
            return !(exception is T);
        }

        public static bool IsNot<T1, T2, T3>(this Exception exception)
            where T1 : Exception
            where T2 : Exception
            where T3 : Exception
        {
            return !(exception is T1 || exception is T2 || exception is T3);
        }
    }
}

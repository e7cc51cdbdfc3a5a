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

        /// <summary>
        /// True when the exception is of any of the types (or derived from one).
        /// </summary>
        public static bool Is<T1, T2, T3, T4, T5, T6, T7, T8, T9>(this Exception exception)
            where T1 : Exception where T2 : Exception where T3 : Exception
            where T4 : Exception where T5 : Exception where T6 : Exception
            where T7 : Exception where T8 : Exception where T9 : Exception
        {
            return exception is T1 || exception is T2 || exception is T3 || exception is T4 || exception is T5
                || exception is T6 || exception is T7 || exception is T8 || exception is T9;
        }
    }
}

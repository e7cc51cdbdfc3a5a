/*
 * Sorts exceptions into fatal and non-fatal so that catch filters such as `when (ex.IsNotFatal())`
 * let only non-fatal ones be handled. IsNotFatal negates IsFatal. IsFatal unwraps an
 * AggregateException one level, then checks the result against a list of fatal types and fatal
 * type names, with an exclusion list that takes priority. Rethrow rethrows a captured exception
 * and keeps its original stack trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Telvonex.Webrtc.Proxy.Private
{
    internal static class ExceptionExtensions
    {
        /// <summary>
        /// Returns an indication as to whether the exception is non-fatal, in which case normal exception
        /// handling can proceed.
        /// </summary>
        /// <remarks>
        /// This helper can be used to implement checking in Catch-filters, e.g. catch (Exception ex) when (ex.IsNotFatal()). 
        /// </remarks>
        /// <param name="exception">Exception to inspect.</param>
        /// <returns>true if the exception is non-fatal, false if the exception is fatal and should be rethrown.</returns>
        public static bool IsNotFatal(this Exception exception)
            => !exception.IsFatal();

        /// <summary>
        /// Matched with IsInstanceOfType, so subclasses also count as fatal; for example,
        /// ArgumentNullException matches through ArgumentException.
        /// </summary>
        private static readonly IReadOnlyList<Type> FatalTypes = new[]
        {
            typeof(AccessViolationException),
            typeof(AmbiguousMatchException),
            typeof(AppDomainUnloadedException),
            typeof(ArgumentException),
            typeof(ArithmeticException),
            typeof(ArrayTypeMismatchException),
            typeof(BadImageFormatException),
            typeof(CannotUnloadAppDomainException),
            typeof(ContextMarshalException),
            typeof(DataMisalignedException),
            typeof(IndexOutOfRangeException),
            typeof(InsufficientExecutionStackException),
            typeof(InvalidCastException),
            typeof(InvalidComObjectException),
            typeof(InvalidOleVariantTypeException),
            typeof(InvalidOperationException),
            typeof(InvalidProgramException),
            typeof(KeyNotFoundException),
            typeof(MarshalDirectiveException),
            typeof(MemberAccessException),
            typeof(MulticastNotSupportedException),
            typeof(NotImplementedException),
            typeof(NotSupportedException),
            typeof(NullReferenceException),
            typeof(OutOfMemoryException),
            typeof(RankException),
            typeof(SafeArrayRankMismatchException),
            typeof(SafeArrayTypeMismatchException),
            typeof(StackOverflowException),
            typeof(ThreadAbortException),
            typeof(TypeInitializationException),
        };

        /// <summary>
        /// Matched by exact full type name with ordinal comparison, so these types need no assembly
        /// reference; subclasses and names that differ in case do not match.
        /// </summary>
        private static readonly IReadOnlyList<string> FatalTypesByName = new[]
        {
            "Moq.MockException",
            "NUnit.Framework.AssertionException"
        };

        /// <summary>
        /// Checked before the fatal lists, so an exception of one of these types is never fatal,
        /// even when it also matches a fatal entry.
        /// </summary>
        private static readonly IReadOnlyList<Type> FalseFatalTypes = new[]
        {
            typeof(System.Net.WebException),
        };

        /// <summary>
        /// ExceptionDispatchInfo keeps the original stack trace, unlike `throw ex`, which would
        /// reset it.
        /// </summary>
        public static void Rethrow(this Exception source) => ExceptionDispatchInfo.Capture(source).Throw();

        private static bool IsFatal(
            this Exception exception)
        {
            // Only the aggregate's InnerException is inspected; any other inner exceptions, and
            // deeper nesting, are not examined.
            var inner = exception is AggregateException ae ? ae.InnerException : exception;
            // The exclusion list wins: a type in FalseFatalTypes returns false before the fatal
            // lists are consulted.
            return !IsFalseFatalType(inner) && IsFatalType(inner);
        }

        private static bool IsFatalType(Exception exception)
        {
            return AnyMatch(exception, FatalTypes) || AnyMatch(exception, FatalTypesByName);
        }

        private static bool AnyMatch(Exception exception, IReadOnlyList<Type> typesToCompare)
        {
            return typesToCompare.Any(type => type.IsInstanceOfType(exception));
        }

        private static bool AnyMatch(Exception exception, IReadOnlyList<string> typeNamesToCompare)
        {
            // GetType gives the runtime type, so a subclass of a listed name has a different
            // FullName and does not match.
            string fullName = exception.GetType().FullName;
            return typeNamesToCompare.Any(typeName => typeName.Equals(fullName, StringComparison.Ordinal));
        }

        private static bool IsFalseFatalType(Exception exception)
        {
            return AnyMatch(exception, FalseFatalTypes);
        }
    }
}

// Stand-in for the maker's Telvonex.Core library (not part of this commit): the exception filters
// that the parts' catch blocks use. The rules follow the copy that Telvonex.Webrtc keeps for itself
// (006 Proxy/Private/ExceptionExtensions.cs).
namespace System
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Threading;

    public static class ExceptionExtensions
    {
        /// <summary>
        /// Exceptions that tell of a bug or a broken process rather than a failed operation.
        /// </summary>
        private static readonly Type[] FatalTypes =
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
        /// Test frameworks' assertion failures, by name, so that a catch never swallows them.
        /// </summary>
        private static readonly string[] FatalTypeNames = { "Moq.MockException", "NUnit.Framework.AssertionException" };

        /// <summary>
        /// Whether normal handling may go on: false for the fatal kinds above (looking inside an
        /// AggregateException at its first inner exception), except a WebException, which derives
        /// from InvalidOperationException but is an ordinary failure.
        /// </summary>
        public static bool IsNotFatal(this Exception exception)
        {
            Exception inner = exception is AggregateException aggregate ? aggregate.InnerException : exception;
            if (inner is System.Net.WebException)
            {
                return true;
            }

            return !FatalTypes.Any(type => type.IsInstanceOfType(inner))
                && !FatalTypeNames.Contains(inner?.GetType().FullName, StringComparer.Ordinal);
        }

        /// <summary>
        /// Throws the exception again with its original stack trace.
        /// </summary>
        public static void Rethrow(this Exception exception) => ExceptionDispatchInfo.Capture(exception).Throw();
    }
}

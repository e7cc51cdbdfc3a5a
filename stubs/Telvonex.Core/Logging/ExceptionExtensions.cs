// Stand-in for the maker's Telvonex.Core library (not part of this commit): tells an exception that a
// catch filter may handle from one that must end the process.
namespace Telvonex.Core.Logging
{
    using System;

    public static class ExceptionExtensions
    {
        public static bool IsNotFatal(this Exception exception)
        {
            return !(exception is OutOfMemoryException || exception is StackOverflowException || exception is AccessViolationException);
        }
    }
}

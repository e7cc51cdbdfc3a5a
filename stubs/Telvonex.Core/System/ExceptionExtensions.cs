// Stand-in for the maker's Telvonex.Core library (not part of this commit): tells the exceptions a
// caller may catch and carry on from apart from those that leave the process in no state to go on.
namespace System
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// False for running out of memory or stack, a memory access violation, a thread abort and
        /// a corrupted runtime; true for every other exception.
        /// </summary>
        public static bool IsNotFatal(this Exception exception)
        {
            return !(exception is OutOfMemoryException
                     || exception is StackOverflowException
                     || exception is AccessViolationException
                     || exception is Threading.ThreadAbortException
                     || exception is ExecutionEngineException);
        }
    }
}

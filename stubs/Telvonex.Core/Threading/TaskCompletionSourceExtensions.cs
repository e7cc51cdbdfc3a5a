// Stand-in for the maker's Telvonex.Core library (not part of this commit): hands a finished task's
// outcome on to a task completion source.
namespace Telvonex.Core.Threading
{
    using System.Threading.Tasks;

    public static class TaskCompletionSourceExtensions
    {
        /// <summary>
        /// Ends the source's task as the finished <paramref name="task"/> ended: with its result, its
        /// exceptions or its cancellation. False when the source's task had already ended.
        /// </summary>
        public static bool TrySetOutcome<T>(this TaskCompletionSource<T> source, Task<T> task)
        {
            if (task.IsCanceled)
            {
                return source.TrySetCanceled();
            }

            if (task.IsFaulted)
            {
                return source.TrySetException(task.Exception.InnerExceptions);
            }

            return source.TrySetResult(task.Result);
        }
    }
}

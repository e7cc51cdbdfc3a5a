// Stand-in for the maker's Telvonex.Core library (not part of this commit): the fault handling that
// Catch() starts on a task.
namespace Telvonex.Core.Threading
{
    using System;
    using System.Threading.Tasks;

    public sealed class TaskCatch
    {
        private readonly Task task;

        public TaskCatch(Task task)
        {
            this.task = task;
        }

        /// <summary>
        /// A task that ends as the caught one, except that a fault of type
        /// <typeparamref name="TException"/> goes to <paramref name="handler"/> and counts as done.
        /// </summary>
        public async Task Exception<TException>(Action<TException> handler)
            where TException : Exception
        {
            try
            {
                await this.task;
            }
            catch (TException exception)
            {
                handler(exception);
            }
        }
    }

    public sealed class TaskCatch<T>
    {
        private readonly Task<T> task;

        public TaskCatch(Task<T> task)
        {
            this.task = task;
        }

        /// <summary>
        /// The caught task's result, or on a fault of type <typeparamref name="TException"/> the
        /// result of the task that <paramref name="handler"/> gives.
        /// </summary>
        public async Task<T> Exception<TException>(Func<TException, Task<T>> handler)
            where TException : Exception
        {
            try
            {
                return await this.task;
            }
            catch (TException exception)
            {
                return await handler(exception);
            }
        }
    }
}

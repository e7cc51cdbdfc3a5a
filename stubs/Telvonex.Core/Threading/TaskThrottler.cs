// Stand-in for the maker's Telvonex.Core library (not part of this commit): runs async work with at
// most a given number of pieces at once, the rest waiting their turn in order.
namespace Telvonex.Core.Threading
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class TaskThrottler
    {
        private readonly SemaphoreSlim slots;

        public TaskThrottler(int maximumConcurrency)
        {
            this.slots = new SemaphoreSlim(maximumConcurrency, maximumConcurrency);
        }

        /// <summary>
        /// Starts <paramref name="work"/> once a slot is free; the task ends when the work does.
        /// </summary>
        public async Task Run(Func<Task> work, TaskPriority priority)
        {
            await this.slots.WaitAsync().ConfigureAwait(false);
            try
            {
                await work().ConfigureAwait(false);
            }
            finally
            {
                this.slots.Release();
            }
        }
    }
}

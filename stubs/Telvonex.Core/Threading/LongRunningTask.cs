// Stand-in for the maker's Telvonex.Core library (not part of this commit): runs blocking work on a
// thread of its own rather than on the thread pool.
namespace Telvonex.Core.Threading
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public static class LongRunningTask
    {
        public static Task<T> Run<T>(Func<T> function, CancellationToken ct)
        {
            return Task.Factory.StartNew(function, ct, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }
    }
}

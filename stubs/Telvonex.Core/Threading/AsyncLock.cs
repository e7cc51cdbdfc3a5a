// Stand-in for the maker's Telvonex.Core library (not part of this commit): a lock that async code
// holds across awaits.
namespace Telvonex.Core.Threading
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// One holder at a time; <see cref="LockAsync"/> completes when the lock is free and hands back
    /// the handle whose disposal frees it for the next waiter. Not reentrant.
    /// </summary>
    public sealed class AsyncLock
    {
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        public async Task<IDisposable> LockAsync(CancellationToken ct = default)
        {
            await this.semaphore.WaitAsync(ct).ConfigureAwait(false);
            return new Releaser(this.semaphore);
        }

        private sealed class Releaser : IDisposable
        {
            private SemaphoreSlim semaphore;

            public Releaser(SemaphoreSlim semaphore)
            {
                this.semaphore = semaphore;
            }

            public void Dispose()
            {
                Interlocked.Exchange(ref this.semaphore, null)?.Release();
            }
        }
    }
}

/*
 * Checks AsyncLock's ordering: a second LockAsync waits while the first holder's releaser is
 * undisposed and completes once it is disposed. A canceled wait ends with
 * OperationCanceledException and leaves the lock free.
 */
namespace Tests.Core
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Threading;
    using Xunit;

    public class AsyncLockTests
    {
        [Fact]
        public async Task SecondHolderWaitsUntilTheFirstReleases()
        {
            var asyncLock = new AsyncLock();
            IDisposable first = await asyncLock.LockAsync();

            Task<IDisposable> second = asyncLock.LockAsync(CancellationToken.None);
            // The 50 ms pause gives a wrongly granted lock time to complete before the check that
            // it is still pending.
            await Task.Delay(50);
            Assert.False(second.IsCompleted);

            first.Dispose();
            // A second Dispose must not release the lock again; if it did, the fourth LockAsync
            // below would complete instead of waiting behind the third.
            first.Dispose();
            (await second.WaitAsync(TimeSpan.FromSeconds(5))).Dispose();

            Task<IDisposable> third = asyncLock.LockAsync();
            Assert.True(third.IsCompletedSuccessfully);
            Assert.False(asyncLock.LockAsync().IsCompleted);
        }

        [Fact]
        public async Task WaitingHolderIsCanceledWithoutTakingTheLock()
        {
            var asyncLock = new AsyncLock();
            using (await asyncLock.LockAsync())
            {
                using var cts = new CancellationTokenSource();
                Task<IDisposable> waiting = asyncLock.LockAsync(cts.Token);
                cts.Cancel();

                // ThrowsAnyAsync also accepts TaskCanceledException, which derives from
                // OperationCanceledException.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => waiting);
            }

            // Once the holder releases, the lock is free at once, which shows the canceled waiter
            // never held it.
            Assert.True(asyncLock.LockAsync().IsCompletedSuccessfully);
        }
    }
}

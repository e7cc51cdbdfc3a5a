/*
 * Pairs a concurrent queue with a semaphore that counts queued items, so consumers can await items
 * asynchronously. DequeueRangeAsync takes items one semaphore wait at a time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Threading
{
    public sealed class AsyncQueueWrapper<T> : IDisposable
    {
        private readonly SemaphoreSlim semaphore;
        private readonly ConcurrentQueue<T> queue;

        public AsyncQueueWrapper()
        {
            this.semaphore = new SemaphoreSlim(0);
            this.queue = new ConcurrentQueue<T>();
        }

        public void Enqueue(T item)
        {
            this.queue.Enqueue(item);
            // The item is enqueued before the count is released, so a woken waiter finds it in the
            // queue.
            this.semaphore.Release();
        }

        public Task<T[]> DequeueRangeAsync(uint count)
        {
            return DequeueRangeAsync(count, Timeout.InfiniteTimeSpan);
        }

        public async Task<T[]> DequeueRangeAsync(uint count, TimeSpan timeout)
        {
            var values = new List<T>();
            // A count of 0 returns an empty array without waiting.
            for (uint i = 0; i < count; i++)
            {
                await this.semaphore.WaitAsync(timeout);

                // The loop ends early if the queue turns out empty, returning only the items
                // gathered so far.
                if (!this.queue.TryDequeue(out var value))
                {
                    break;
                }

                values.Add(value);
            }

            return values.ToArray();
        }

        public void Dispose()
        {
            this.semaphore.Dispose();
        }
    }
}

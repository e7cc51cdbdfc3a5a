/*
 * Gives an async lock keyed by serial-number string, allowing one holder per key and queuing later
 * callers first-come first-served. The waiters dictionary doubles as the ownership record: a key
 * is present while someone holds it, and its list holds the pending waiters. LockAsync hands out a
 * Releaser either at once or through a waiter's task. Disposing that Releaser calls Release, which
 * hands ownership to the oldest waiter or removes the key when none remain.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Common.Threading
{
    public class AsyncDeviceLock
    {
        private readonly object syncRoot = new object();
        private readonly Dictionary<string, List<TaskCompletionSource<IDisposable>>> waiters = new Dictionary<string, List<TaskCompletionSource<IDisposable>>>();

        public Task<IDisposable> LockAsync(string serialNumber, CancellationToken ct)
        {
            lock (this.syncRoot)
            {
                if (this.IsFree(serialNumber))
                {
                    // An empty list marks the key as held with nobody waiting.
                    this.waiters[serialNumber] = new List<TaskCompletionSource<IDisposable>>();
                    return Task.FromResult((IDisposable) new Releaser(this, serialNumber));
                }

                var waiter = new TaskCompletionSource<IDisposable>();
                this.waiters[serialNumber].Add(waiter);

                // The callback acts only if the waiter is still queued, so a waiter that already
                // got the lock is left alone.
                ct.Register(() => this.CancellationRequested(waiter, serialNumber));

                return waiter.Task;
            }
        }

        protected bool IsFree(string serialNumber)
        {
            return !this.waiters.ContainsKey(serialNumber);
        }

        private void CancellationRequested(TaskCompletionSource<IDisposable> waiter, string serialNumber)
        {
            var wasCanceled = false;
            lock (this.syncRoot)
            {
                if (this.waiters.ContainsKey(serialNumber) && this.waiters[serialNumber].Contains(waiter))
                {
                    this.waiters[serialNumber].Remove(waiter);
                    wasCanceled = true;
                }
            }

            if (wasCanceled)
            {
                // SetCanceled runs outside the lock, so continuations on the waiter's task never
                // run while syncRoot is held.
                waiter.SetCanceled();
            }
        }

        private void Release(string serialNumber)
        {
            TaskCompletionSource<IDisposable> toRelease = null;
            lock (this.syncRoot)
            {
                var waitersForSerialNumber = this.waiters[serialNumber];
                if (waitersForSerialNumber.Count > 0)
                {
                    toRelease = waitersForSerialNumber[0];
                    // Ownership moves straight to the next waiter without removing the key, so no
                    // new caller can take the lock in between.
                    waitersForSerialNumber.RemoveAt(0);
                }
                else
                {
                    this.waiters.Remove(serialNumber);
                }
            }

            // SetResult also runs outside the lock. Nothing is set when the key was removed.
            toRelease?.SetResult(new Releaser(this, serialNumber));
        }

        private class Releaser : IDisposable
        {
            private readonly string serialNumber;
            private readonly AsyncDeviceLock creator;
            private bool isDisposed;

            internal Releaser(AsyncDeviceLock creator, string serialNumber)
            {
                Parameter.RequiresNotNull(creator);

                this.serialNumber = serialNumber;
                this.creator = creator;
                this.isDisposed = false;
            }

            public void Dispose()
            {
                // The flag makes repeated Dispose calls release the lock only once.
                if (!this.isDisposed)
                {
                    this.creator.Release(this.serialNumber);
                    this.isDisposed = true;
                }
            }
        }
    }
}

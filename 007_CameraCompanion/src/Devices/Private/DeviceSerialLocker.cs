/*
 * Serialises work per device by handing out one async lock per serial number, holding several at
 * once when an operation spans more devices. Locks live in a dictionary keyed case-insensitively,
 * so callers share a lock across differing letter case, and entries are never removed. The
 * returned IDisposable releases every lock acquired in that call.
 */
using System;
using Common;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;

namespace CameraCompanion.Devices.Private
{
    internal class DeviceSerialLocker : IDeviceSerialLocker
    {
        private readonly ConcurrentDictionary<string, AsyncLock> operationLocks =
            new ConcurrentDictionary<string, AsyncLock>(new DeviceSerialComparer());

        public async Task<IDisposable> LockAsync(IEnumerable<SerialNumber> serialNumbers)
        {
            // Each serial number is locked once, in one order for all callers and each lock only
            // once the one before is held, so two callers passing overlapping sets in different
            // orders cannot wait on each other.
            var asyncLocks = serialNumbers.Distinct().OrderBy(serialNumber => serialNumber)
                .Select(serialNumber => operationLocks.GetOrAdd(serialNumber, _ => new AsyncLock()));
            // Held locks are collected so the releaser can free them together; empty input gives a
            // releaser with nothing to free.
            var activeLocks = new List<IDisposable>();
            foreach(var asyncLock in asyncLocks)
            {
                // No cancellation token is passed, so this waits for as long as another holder
                // keeps the lock.
                activeLocks.Add(await asyncLock.LockAsync(CancellationToken.None));
            }

            return new DeviceSerialLockReleaser(activeLocks);
        }

        public async Task<IDisposable> LockAsync(SerialNumber serialNumber)
        {
            return await LockAsync(new[] { serialNumber });
        }

        private class DeviceSerialLockReleaser : IDisposable
        {
            private readonly IEnumerable<IDisposable> activeLocks;

            public DeviceSerialLockReleaser(IEnumerable<IDisposable> activeLocks)
            {
                this.activeLocks = activeLocks;
            }

            public void Dispose()
            {
                foreach(var activeLock in activeLocks)
                {
                    activeLock.Dispose();
                }
            }
        }

        private class DeviceSerialComparer : EqualityComparer<string>
        {
            /// <summary>
            /// Compares the upper-invariant forms, so "ab12" and "AB12" are equal; GetHashCode uses
            /// the same form so that equal keys hash alike.
            /// </summary>
            public override bool Equals(string x, string y)
            {
                return x?.ToUpperInvariant() == y?.ToUpperInvariant();
            }

            public override int GetHashCode(string obj)
            {
                return obj == null ? 0 : obj.ToUpperInvariant().GetHashCode();
            }
        }
    }
}

/*
 * Takes an async lock on one key or on a set of keys of type T, and waiting honors ct. Each call
 * yields an IDisposable, which callers should dispose when finished.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System;
using CameraCompanion.Configuration.Private;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Implemented by ConfigurationLocker.
    /// </summary>
    internal interface IConfigurationLocker<T>
    {
        Task<IDisposable> LockAsync(IEnumerable<T> keys, CancellationToken ct);

        Task<IDisposable> LockAsync(T key, CancellationToken ct);
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;

namespace CameraCompanion.Configuration.Private
{
	internal class ConfigurationLocker<T> : IConfigurationLocker<T>
	{
		/// <summary>
		/// One lock per key, created on first use and kept for the dictionary's lifetime.
		/// </summary>
		private readonly ConcurrentDictionary<T, AsyncLock> operationLocks = new ConcurrentDictionary<T, AsyncLock>();

		/// <summary>
		/// Lets only one call at a time queue its requests for the key locks, so every lock's
		/// waiters queue in the same order and no two calls wait for each other.
		/// </summary>
		private readonly SemaphoreSlim acquisitionGate = new SemaphoreSlim(1, 1);

		public async Task<IDisposable> LockAsync(IEnumerable<T> keys, CancellationToken ct)
		{
			// Locks for all keys are requested together. The releaser is returned only after every
			// key is held, and disposing it releases them all.
			Task<IDisposable[]> activeLocks;
			await acquisitionGate.WaitAsync();
			try
			{
				activeLocks = Task.WhenAll(
						keys
							.Distinct()
							.Select(key => operationLocks.GetOrAdd(key, _ => new AsyncLock()))
							.Select(asyncLock => asyncLock.LockAsync()));
			}
			finally
			{
				acquisitionGate.Release();
			}

			return new ConfigurationLockReleaser(await activeLocks);
		}

		public async Task<IDisposable> LockAsync(T key, CancellationToken ct)
		{
			return await LockAsync(new[] { key }, ct);
		}

		private class ConfigurationLockReleaser : IDisposable
		{
			private readonly IEnumerable<IDisposable> activeLocks;

			public ConfigurationLockReleaser(IEnumerable<IDisposable> activeLocks)
			{
				this.activeLocks = activeLocks;
			}

			/// <summary>
			/// Releases every lock acquired by the matching LockAsync call.
			/// </summary>
			public void Dispose()
			{
				foreach (var activeLock in activeLocks)
				{
					activeLock.Dispose();
				}
			}
		}
	}
}

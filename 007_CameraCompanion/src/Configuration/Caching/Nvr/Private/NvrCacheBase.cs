/*
 * Caches one value of type T per device serial number for NVR devices, and a subclass's
 * RetrieveValueToCacheAsync supplies each value. RefreshAsync first checks the current user's
 * access level. It then looks up the device and hands a deferred refresh to the task cache, keyed
 * by serial. Refresh and removal both take the per-serial lock from deviceSerialLocker, so for one
 * serial they never overlap. Storage, defaults and the last-value fallback come from CacheBase.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Sites.Access.User;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    internal abstract class NvrCacheBase<T> : CacheBase<SerialNumber, T>, IDeviceCachePlugin
    {
        private readonly INvrService nvrService;
        private readonly IDeviceSerialLocker deviceSerialLocker;
        private readonly ISimpleTaskCache<SerialNumber> taskCache;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;

        /// <summary>
        /// Subclasses can override this set; a user whose level is not listed gets the default
        /// value instead of a device query.
        /// </summary>
        protected virtual UserAccessLevel[] ValidUserAccessLevels { get; } = 
        {
            UserAccessLevel.Viewer,
            UserAccessLevel.Operator,
            UserAccessLevel.Administrator
        };

        protected NvrCacheBase(
            INvrService nvrService, 
            IDeviceSerialLocker deviceSerialLocker,
            ISimpleTaskCache<SerialNumber> taskCache,
            ICurrentUserAccessLevelService currentUserAccessLevelService)
        {
            this.nvrService = nvrService;
            this.deviceSerialLocker = deviceSerialLocker;
            this.taskCache = taskCache;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
        }

        public void Initialize(SerialNumber serialNumber) => InitializeCachedValue(serialNumber);

        public Task RefreshAsync(SerialNumber serial, CancellationToken ct)
        {
            var userAccessLevel = currentUserAccessLevelService.CurrentUserAccessLevel;

            // This check runs before the serial check, so an unlisted user gets SetDefaultValue
            // even for a blank serial, and the returned task is already complete.
            if (!ValidUserAccessLevels.Contains(userAccessLevel))
            {
                Log.Info($@"Default value cached for user access level: {userAccessLevel}.");
                SetDefaultValue(serial);
                return Task.CompletedTask;
            }

            Parameter.RequiresNotNullOrWhiteSpace(serial);

            // A serial with no known device leaves the cache untouched and completes at once.
            if (nvrService.TryGetDevice(serial, out var device))
            {
                // RefreshCacheInternal only builds the delegate here; the device work starts when
                // the task cache invokes it.
                return taskCache.RunAsync(serial, RefreshCacheInternal(device, ct));
            }
            return Task.CompletedTask;
        }

        public async Task RemoveAsync(SerialNumber serial)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serial);
            // Taking the same per-serial lock as a refresh keeps a removal from landing between a
            // refresh's invalidate and update steps.
            using (await deviceSerialLocker.LockAsync(serial))
            {
                RemoveCachedValue(serial);
            }
        }

        private Func<Task> RefreshCacheInternal(Device device, CancellationToken ct)
            => async () =>
            {
                using (await deviceSerialLocker.LockAsync(device.SerialNumber))
                {
                    try
                    {
                        Log.Info($@"Refreshing cache {GetType()} for {device}.");
                        // Invalidation comes first; if the fetch or update fails, the catch blocks
                        // restore the last cached value or the default.
                        InvalidateCachedValue(device.SerialNumber);

                        Log.Debug($@"Retrieving cache {GetType()} for {device.SerialNumber}.");
                        var value = await RetrieveValueToCacheAsync(device, ct);

                        Log.Debug($@"Setting value on cache {GetType()} for {device}.");
                        UpdateCachedValue(device.SerialNumber, value);
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation restores the last value or the default and still rethrows,
                        // so whoever awaits the returned task sees it canceled.
                        SetLastCachedValueOrDefault(device.SerialNumber);
                        throw;
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        Log.Warn($"Failed refreshing cache {GetType()} for {device}.\n{e}.");
                        // Non-fatal errors are logged, fall back the same way and are rethrown to
                        // the task's awaiter.
                        SetLastCachedValueOrDefault(device.SerialNumber);
                        throw;
                    }
                }
            };

        /// <summary>
        /// Each cache type implements this; it is called inside the per-serial lock, and an
        /// exception from it triggers the fallback above.
        /// </summary>
        protected abstract Task<T> RetrieveValueToCacheAsync(Device device, CancellationToken ct);
    }
}

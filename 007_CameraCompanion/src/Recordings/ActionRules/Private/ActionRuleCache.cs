/*
 * Caches each camera's list of action rules, keyed by serial number, on top of a device cache base
 * that is backed by a task cache. A refresh reads the rule list from the camera through the client
 * wrapper. In offline mode, or after a non-fatal failure, it falls back to
 * SetLastCachedValueOrDefault instead. A failure is logged and rethrown after that fallback.
 * Initialize creates one entry per distinct serial number, and RemoveAsync drops an entry only
 * once the camera service no longer knows the device.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Vapix;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.FaultHandling;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.OfflineMode;
using CameraCompanion.Wrappers.Vapix.ActionRules;
using Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Recordings.ActionRules.Private
{
    [SingleInstance]
    internal class ActionRuleCache : DeviceCacheBase<IImmutableList<ActionRule>>, ICachePlugin, IActionRuleCache
    {
        private readonly IActionRuleClientWrapper actionRuleClientWrapper;
        /// <summary>
        /// One lock per serial number, created the first time RemoveAsync runs for it; only
        /// RemoveAsync takes these locks, so removals for one serial are serialized while refreshes
        /// never wait on them.
        /// </summary>
        private readonly ConcurrentDictionary<SerialNumber, AsyncLock> actionRuleCacheLocks = new ConcurrentDictionary<SerialNumber, AsyncLock>();
        private readonly ICameraService cameraService;
        private readonly IOfflineState offlineState;

        public ActionRuleCache(
            IActionRuleClientWrapper actionRuleClientWrapper,
            ITaskCache<SerialNumber, IImmutableList<ActionRule>> taskCache,
            ICameraService cameraService,
            IOfflineState offlineState)
            : base(taskCache)
        {
            this.actionRuleClientWrapper = actionRuleClientWrapper;
            this.cameraService = cameraService;
            this.offlineState = offlineState;
        }

        public RefreshPriority RefreshPriority => RefreshPriority.Normal;

        public Task<IImmutableList<ActionRule>> GetActionRulesAsync(SerialNumber serialNumber)
        {
            return GetCachedValueAsync(serialNumber);
        }

        public async Task RefreshAsync(Camera camera, CancellationToken ct)
        {
            // While offline no request is made to the camera; the entry is set through the
            // last-value-or-default path, whose default is the empty array from GetDefaultValue.
            if (offlineState.IsOfflineMode)
            {
                SetLastCachedValueOrDefault(camera.SerialNumber);
                return;
            }

            // The fetch is passed as a method group so the base cache decides how the result is
            // stored for this camera's serial number.
            try
            {
                await UpdateDeviceCacheAsync(camera, ct, GetActionRulesFromCameraAsync);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Only non-fatal exceptions are caught; the entry still gets the fallback value
                // before the rethrow, so callers and Task.WhenAll in the overload below see the
                // fault.
                Log.Warn($"Could not update the cache with action rules from: {camera}, {e}");
                SetLastCachedValueOrDefault(camera.SerialNumber);
                throw;
            }
        }

        public Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameras);

            // All refreshes start at once and run concurrently; the returned task faults if any
            // single camera's refresh throws, after every refresh has finished.
            return Task.WhenAll(cameras.Select(c => RefreshAsync(c, ct)));
        }

        public void Initialize(IEnumerable<Camera> cameras)
        {
            Parameter.RequiresNotNull(cameras);

            // Distinct keeps two Camera objects that share one serial number from initializing the
            // same entry twice.
            foreach (SerialNumber serialNumber in cameras.Select(c => c.SerialNumber).Distinct())
            {
                InitializeCachedValue(serialNumber);
            }
        }

        public async Task RemoveAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera);

            var serialNumber = camera.SerialNumber;
            using (await actionRuleCacheLocks.GetOrAdd(serialNumber, _ => new AsyncLock())
                                             .LockAsync(CancellationToken.None))
            {
                // If the device is still registered, the cached rules stay, since the same serial
                // number is still in use.
                if (cameraService.TryGetDevice(camera.SerialNumber, out Devices.Device _))
                {
                    return;
                }

                RemoveCachedValue(serialNumber);
            }
        }

        protected override IImmutableList<ActionRule> GetDefaultValue(SerialNumber serialNumber)
        {
            // The default is an empty immutable array rather than null, so callers can enumerate
            // and filter it without a null check.
            return ImmutableArray<ActionRule>.Empty;
        }

        private Task<IImmutableList<ActionRule>> GetActionRulesFromCameraAsync(Camera camera, CancellationToken ct)
        {
            return actionRuleClientWrapper.ListActionRulesAsync(camera.Device, ct);
        }
    }
}

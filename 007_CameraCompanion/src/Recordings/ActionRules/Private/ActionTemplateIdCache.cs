/*
 * Caches, for each serial number, the list of action template ids read from the device, using a
 * shared base cache keyed by serial number. A refresh queries the device only when the current
 * user is an administrator. Otherwise, or when the device call fails, the last cached value or the
 * empty default stays in place. Initialize seeds an entry for each distinct serial number.
 * RemoveAsync drops an entry under a per-serial lock, and only when the camera service no longer
 * knows the device.
 */
namespace CameraCompanion.Recordings.ActionRules.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;

    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Configuration.Caching.Private;
    using CameraCompanion.Recordings.ActionRules.RecordingGroups;
    using CameraCompanion.Sites.Access.User;
    using CameraCompanion.Wrappers.Vapix.ActionRules;

    using global::Common;
    using CameraCompanion.Common.Service.Cache;

    [SingleInstance]
    internal sealed class ActionTemplateIdCache : DeviceCacheBase<IImmutableList<string>>, ICachePlugin, IActionTemplateIdCache
    {
        private readonly IActionRuleClientWrapper actionRuleClientWrapper;
        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        private readonly ICameraService cameraService;
        /// <summary>
        /// Holds one lock per serial number, created on the first removal; this class never takes
        /// entries out again.
        /// </summary>
        private readonly ConcurrentDictionary<string, AsyncLock> cacheLocks = new ConcurrentDictionary<string, AsyncLock>();

        public ActionTemplateIdCache(
            IActionRuleClientWrapper actionRuleClientWrapper,
            ITaskCache<SerialNumber, IImmutableList<string>> taskCache,
            ICurrentUserAccessLevelService currentUserAccessLevelService,
            ICameraService cameraService)
            : base(taskCache)
        {
            this.actionRuleClientWrapper = actionRuleClientWrapper;
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.cameraService = cameraService;
        }

        public RefreshPriority RefreshPriority => RefreshPriority.Normal;

        public Task<IImmutableList<string>> GetActionTemplateIdsAsync(SerialNumber serialNumber)
        {
            return this.GetCachedValueAsync(serialNumber);
        }

        public async Task RefreshAsync(Camera camera, CancellationToken ct)
        {
            // Non-administrators do not query the device; the entry is filled from the last value
            // or the default, so readers still get a list.
            if (this.currentUserAccessLevelService.CurrentUserAccessLevel != UserAccessLevel.Administrator)
            {
                this.SetLastCachedValueOrDefault(camera.SerialNumber);
                return;
            }

            try
            {
                // The device fetch is passed in as GetActionTemplateIdsFromCameraAsync.
                await this.UpdateDeviceCacheAsync(camera, ct, this.GetActionTemplateIdsFromCameraAsync);
            }
            catch (System.Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Could not update the cache with action template ids from: {camera}, {ex}");
                this.SetLastCachedValueOrDefault(camera.SerialNumber);
                // The fallback value is stored before rethrowing, so the cache keeps a usable
                // entry while the caller still sees the failure; fatal exceptions bypass this
                // block entirely.
                throw;
            }
        }

        /// <summary>
        /// Refreshes the value cached for the device with the <paramref name="cameras"/>' serial numbers.
        /// </summary>
        /// <param name="cameras">The cameras to refresh action template id cache for.</param>
        /// <param name="ct">A cancellation token that can be used to cancel the operation.</param>
        public Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct)
        {
            Parameter.RequiresNotNull(cameras);

            // Cameras refresh in parallel. Task.WhenAll still waits for every camera before the
            // combined task faults on any failure.
            return Task.WhenAll(cameras.Select(c => this.RefreshAsync(c, ct)));
        }

        public void Initialize(IEnumerable<Camera> cameras)
        {
            Parameter.RequiresNotNull(cameras);

            // Distinct keeps a serial number shared by several cameras from being initialized more
            // than once.
            foreach (var serialNumber in cameras.Select(c => c.SerialNumber).Distinct())
            {
                this.InitializeCachedValue(serialNumber);
            }
        }

        public async Task RemoveAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera);

            // Uses no cancellation token, so removal waits for the lock however long another
            // holder keeps it.
            using (await this.cacheLocks.GetOrAdd(camera.SerialNumber, _ => new AsyncLock()).LockAsync(CancellationToken.None))
            {
                // Checked while the lock is held, so a device that is known again by then keeps
                // its cache entry.
                if (this.cameraService.TryGetDevice(camera.SerialNumber, out _))
                {
                    // Camera already exists.
                    return;
                }

                this.RemoveCachedValue(camera.SerialNumber);
            }
        }

        protected override IImmutableList<string> GetDefaultValue(SerialNumber serialNumber)
        {
            // The empty list is the default for every serial number.
            return ImmutableArray<string>.Empty;
        }

        private Task<IImmutableList<string>> GetActionTemplateIdsFromCameraAsync(Camera camera, CancellationToken ct)
        {
            return this.actionRuleClientWrapper.GetActionTemplateIdsAsync(camera.Device, ct);
        }
    }
}

/*
 * Caches each device's VMD lite configuration by serial number on top of DeviceCacheBase and a
 * task cache. RefreshAsync reads the configuration from the device only when the current user is
 * an administrator. Otherwise, or when the read fails, it keeps the last cached value or the
 * default. Initialize seeds an entry for each distinct serial, IsVmdLiteConfiguredAsync answers
 * from the cached value alone, and RemoveAsync drops an entry once its serial no longer resolves
 * to a device. Removals of the same serial are serialized by a per-serial AsyncLock.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Validation
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Common.Service.Cache;
    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Devices;
    using CameraCompanion.Sites.Access.User;
    using CameraCompanion.Wrappers.Vapix.Vmd;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Vmd;
    using global::Common;

    [SingleInstance]
    internal class VmdLiteConfigurationCache : DeviceCacheBase<VmdLiteConfiguration>, ICachePlugin, IVmdLiteConfigurationCache
    {
        #region Fields

        private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;
        private readonly ICameraService cameraService;
        private readonly IVmdLiteClientWrapper vmdLiteClientWrapper;

        /// <summary>
        /// Holds one lock per serial string, added on the first removal for that serial. This class
        /// never takes entries out of the dictionary.
        /// </summary>
        private readonly ConcurrentDictionary<string, AsyncLock> vmdLiteConfigurationCacheLocks =
            new ConcurrentDictionary<string, AsyncLock>();

        #endregion

        #region Constructors

        public VmdLiteConfigurationCache(
            ITaskCache<SerialNumber, VmdLiteConfiguration> taskCache,
            ICurrentUserAccessLevelService currentUserAccessLevelService,
            ICameraService cameraService, IVmdLiteClientWrapper vmdLiteClientWrapper
        )
            : base(taskCache)
        {
            this.currentUserAccessLevelService = currentUserAccessLevelService;
            this.cameraService = cameraService;
            this.vmdLiteClientWrapper = vmdLiteClientWrapper;
        }

        #endregion

        #region ICachePlugin Members

        /// <summary>
        /// Reported to the cache refresh machinery as normal priority.
        /// </summary>
        public RefreshPriority RefreshPriority => RefreshPriority.Normal;

        #endregion

        #region IVmdLiteConfigurationCache Members

        public async Task<bool> IsVmdLiteConfiguredAsync(SerialNumber serialNumber)
        {
            var vmdConfiguration = await GetCachedValueAsync(serialNumber);
            // Only a cached Vmd4CompatibleConfiguration can count as configured; a camera
            // counts as configured only when it has at least one profile, so the default value
            // reads as not configured.
            return vmdConfiguration is Vmd4CompatibleConfiguration vmd4Configuration && vmd4Configuration.Profiles.Any();
        }

        public async Task RefreshAsync(Camera camera, CancellationToken ct)
        {            
            //We can simply check if this current user is Administrator and bypass any further possibilty of invoking Vapix
            //Vapix may operate perfectly well for a non-administrator but verification only occurs with administrator accounts.
            if (currentUserAccessLevelService.CurrentUserAccessLevel != UserAccessLevel.Administrator)
            {
                // The cached entry keeps its last value, or gets the default, and the device is
                // not contacted at all.
                SetLastCachedValueOrDefault(camera.SerialNumber);
                return;
            }

            try
            {
                // The device read is passed as a delegate, so the base class decides when it is
                // called and how its result is stored.
                await UpdateDeviceCacheAsync(camera, ct, GetCurrentVmdLiteConfigurationFromCameraAsync);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Could not update the cache with current VMDLite Configuration " + $"from: {camera}, {e}");
                // A fallback value is stored first, and then the exception is rethrown so the
                // caller still sees the failure.
                SetLastCachedValueOrDefault(camera.SerialNumber);
                throw;
            }
        }

        public Task RefreshAsync(IEnumerable<Camera> cameras, CancellationToken ct)
        {
            cameras.RequiresNotNull(nameof(cameras));

            // Refreshes are grouped by device, and each group uses its first camera, so for
            // example four cameras on one device cause one refresh. All refreshes run
            // concurrently, and the returned task faults if any of them throws.
            return Task.WhenAll(
                cameras.GroupBy(c => c.Device)
                    .Select(g => RefreshAsync(g.First(), ct))
            );
        }

        public void Initialize(IEnumerable<Camera> cameras)
        {
            cameras.RequiresNotNull(nameof(cameras));

            // Distinct makes sure each serial is initialized once, even when several cameras share
            // it.
            foreach (var serialNumber in cameras.Select(c => c.SerialNumber).Distinct())
            {
                InitializeCachedValue(serialNumber);
            }
        }

        public async Task RemoveAsync(Camera camera)
        {
            camera.RequiresNotNull(nameof(camera));

            var serialNumber = camera.SerialNumber;
            // The SerialNumber is cast to string to key the lock dictionary, and the lock is held
            // across both the device check and the removal.
            using (await vmdLiteConfigurationCacheLocks.GetOrAdd((string)serialNumber, _ => new AsyncLock()).LockAsync())
            {
                // While the serial still resolves to a device, its cached entry is kept.
                if (cameraService.TryGetDevice(camera.SerialNumber, out Device _))
                {
                    return;
                }

                RemoveCachedValue(serialNumber);
            }
        }

        #endregion

        #region DeviceCacheBase<VmdLiteConfiguration> Overrides

        protected override VmdLiteConfiguration GetDefaultValue(SerialNumber serial)
        {
            // A new instance is created on each call, so separate entries never share one default
            // object.
            return new VmdLiteConfiguration();
        }

        #endregion

        #region Private Members

        private async Task<VmdLiteConfiguration> GetCurrentVmdLiteConfigurationFromCameraAsync(
            Camera camera, CancellationToken ct
        )
        {
            try
            {
                // Only a protocol error wrapping a web exception is examined. Any other exception
                // propagates unchanged to RefreshAsync.
                return await vmdLiteClientWrapper.GetConfigurationAsync(camera.Device, ct);
            }
            catch (VapixProtocolException e) when (e.InnerException is WebException we)
            {
                //Some cameras (Q6115-E for example) will return 404 for the VMD configuration GET method
                //if this QoM service is not installed
                if (we.Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.NotFound)
                {
                    // A 404 becomes the default configuration rather than an error, so the cache
                    // stores it and RefreshAsync's warning path is not taken.
                    return GetDefaultValue(camera.SerialNumber);
                }

                // Other HTTP failures are rethrown and reach RefreshAsync's catch, which logs them
                // and stores the fallback value.
                throw;
            }
        }

        #endregion
    }
}

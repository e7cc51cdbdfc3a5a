/*
 * Caches each recorder's recording storage limits by serial number on top of the shared recorder
 * cache base. GetAsync passes the serial to the base's GetCachedValueAsync. When a device must be
 * read, RetrieveValueToCacheAsync first looks up the device attributes. It asks the recording
 * storage client wrapper for limits only if those attributes report volume capabilities. In every
 * other case it returns an empty list. Only the administrator access level is declared valid.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Recordings.Storage;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Vapix.Nvr.Storage;
using Common;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
    internal class NvrStorageLimitCache : NvrCacheBase<IEnumerable<StorageLimit>>, INvrStorageLimitCache
    {
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } =
        {
            UserAccessLevel.Administrator
        };

        private readonly INvrRecordingStorageClientWrapper nvrRecordingStorageClientWrapper;
        /// <summary>
        /// The attribute store decides whether a device is asked for storage limits at all.
        /// </summary>
        private readonly IDeviceAttributesStore deviceAttributeStore;

        public NvrStorageLimitCache(INvrService nvrService,
                                    IDeviceSerialLocker deviceSerialLocker,
                                    ISimpleTaskCache<SerialNumber> taskCache,
                                    INvrRecordingStorageClientWrapper nvrRecordingStorageClientWrapper,
                                    IDeviceAttributesStore deviceAttributeStore, 
                                    ICurrentUserAccessLevelService currentUserAccessLevelService)
            : base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
        {
            this.nvrRecordingStorageClientWrapper = nvrRecordingStorageClientWrapper;
            this.deviceAttributeStore = deviceAttributeStore;
        }

        public Task<IEnumerable<StorageLimit>> GetAsync(SerialNumber serial)
        {
            return GetCachedValueAsync(serial);
        }

        protected override async Task<IEnumerable<StorageLimit>> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
        {
            // The attributes are looked up as an TELVONEX recorder product type whatever device is
            // passed, and this runs before any storage request.
            DeviceAttributes deviceAttributes = await deviceAttributeStore.GetAttributesAsync(device, ProductType.PritaRo);

            // A recorder without volume capabilities gets the empty fallback, and no storage limit
            // request is sent to it.
            if (deviceAttributes.HasVolumeCapabilities)
            {
                // Only the Data part of the wrapper's response is returned and cached, and the
                // rest of the response object is dropped.
                return (await nvrRecordingStorageClientWrapper.GetRecordingStorageLimitsAsync(device, ct)).Data;
            }
            
            // The empty fallback is returned for devices that lack volume capabilities, so a
            // cached empty list can mean either that the device has no capabilities or that it
            // reported no limits.
            return GetDefaultValue(device.SerialNumber);
        }

        protected override IEnumerable<StorageLimit> GetDefaultValue(SerialNumber serial)
        {
            // A new empty list is built on each call, so two fallbacks never share one instance.
            return new List<StorageLimit>();
        }
    }
}

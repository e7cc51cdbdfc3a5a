/*
 * Caches, per NVR serial, the storage volumes the NVR reports. Retrieval first reads the device
 * attributes. It queries the volume listing only when those attributes report volume capabilities,
 * and otherwise yields the empty default list. Public reads go straight to the base class's cached
 * lookup by serial.
 */
using Autofac;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Wrappers.Vapix.Nvr.Storage.Volume;
using Common;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
    internal class NvrVolumesCache : 
        NvrCacheBase<IEnumerable<NvrStorageVolumeInfo>>, INvrVolumesCache
    {
        /// <summary>
        /// Administrator is the only access level listed for this cache.
        /// </summary>
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } = { UserAccessLevel.Administrator };

        private readonly INvrStorageVolumeClientWrapper nvrStorageVolumeClientWrapper;
        private readonly IDeviceAttributesStore deviceAttributeStore;

        public NvrVolumesCache(INvrService nvrService, IDeviceSerialLocker deviceSerialLocker, ISimpleTaskCache<SerialNumber> simpleDeviceTaskCache, INvrStorageVolumeClientWrapper nvrStorageVolumeClientWrapper, IDeviceAttributesStore deviceAttributeStore, 
            ICurrentUserAccessLevelService currentUserAccessLevelService) :
            base(nvrService, deviceSerialLocker, simpleDeviceTaskCache, currentUserAccessLevelService)
        {
            this.nvrStorageVolumeClientWrapper = nvrStorageVolumeClientWrapper;
            this.deviceAttributeStore = deviceAttributeStore;
        }
        
        /// <summary>
        /// Defers entirely to the base cached lookup for this serial, so any refresh or locking
        /// behaviour comes from there.
        /// </summary>
        public Task<IEnumerable<NvrStorageVolumeInfo>> GetAsync(SerialNumber serial) => GetCachedValueAsync(serial);

        protected override async Task<IEnumerable<NvrStorageVolumeInfo>> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
        {
            // Attributes are requested for the PritaRo product type, whatever the actual device
            // is.
            var deviceAttributes = await deviceAttributeStore.GetAttributesAsync(device, ProductType.PritaRo);
            if (!deviceAttributes.HasVolumeCapabilities)
            {
                // Devices without volume capabilities skip the network listing and get the same
                // empty list as the default value.
                return GetDefaultValue(device.SerialNumber);
            }

            return await nvrStorageVolumeClientWrapper.ListStorageVolumesAsync(device, ct);
        }

        protected override IEnumerable<NvrStorageVolumeInfo> GetDefaultValue(SerialNumber serial)
        {
            // A new empty list is created on every call, so no two callers share one instance.
            return new List<NvrStorageVolumeInfo>();
        }
    }
}

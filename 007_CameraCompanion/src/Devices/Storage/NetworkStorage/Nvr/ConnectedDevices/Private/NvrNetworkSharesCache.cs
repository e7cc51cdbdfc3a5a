/*
 * Caches the list of network shares that each recorder's storage API reports, keyed by serial
 * number and built on NvrCacheBase. GetAsync hands off to the base class, and the overrides here
 * supply the fetch step and an empty default. Administrator is the only access level this cache
 * lists as valid.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching.Nvr.Private;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Sites.Access.User;
using Common;
using System.Collections.Immutable;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices.Private
{
    [SingleInstance]
    internal class NvrNetworkSharesCache : NvrCacheBase<IImmutableList<NvrListedNetworkShareInfo>>, INvrNetworkSharesCache
    {
        private readonly INvrStorageApiService storageApiService;
        private readonly IDeviceAttributesStore deviceAttributeStore;

        /// <summary>
        /// Administrator is the sole entry, and the base class decides how this list is applied.
        /// </summary>
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } = new[]
        {
            UserAccessLevel.Administrator
        };

        public NvrNetworkSharesCache(INvrService nvrService, IDeviceSerialLocker deviceSerialLocker, ISimpleTaskCache<SerialNumber> taskCache, 
                                     INvrStorageApiService storageApiService, IDeviceAttributesStore deviceAttributeStore, ICurrentUserAccessLevelService currentUserAccessLevelService) : 
                              base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
        {
            this.storageApiService = storageApiService;
            this.deviceAttributeStore = deviceAttributeStore;
        }

        public Task<IImmutableList<NvrListedNetworkShareInfo>> GetAsync(SerialNumber serialNumber)
        {
            return GetCachedValueAsync(serialNumber);
        }

        /// <summary>
        /// The default is an empty array and never null, so callers can enumerate the result
        /// without a null check.
        /// </summary>
        protected override IImmutableList<NvrListedNetworkShareInfo> GetDefaultValue(SerialNumber serialNumber)
        {
            return ImmutableArray<NvrListedNetworkShareInfo>.Empty;
        }

        protected override async Task<IImmutableList<NvrListedNetworkShareInfo>> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
        {
            // This attribute lookup takes no cancellation token, so only the share listing below
            // observes ct.
            var host = await deviceAttributeStore.GetAttributesAsync(device, ProductType.PritaRo);
            if (host.HasVolumeCapabilities)
            {
                // Shares are listed only for hosts with volume capabilities, and the result is
                // copied into an immutable array before it is returned.
                var networkShares = await storageApiService.ListSharesAsync(device, ct);
                return networkShares.ToImmutableArray();
            }

            // Hosts without volume capabilities get the same empty list as the default, so they
            // look the same as a host that has no shares.
            return GetDefaultValue(device.SerialNumber);
        }
    }
}

/*
 * Caches, for each recorder, the list of storage devices reported by its storage API service. The
 * key is the recorder's serial number. GetAsync accepts the serial as a string, checks it,
 * converts it to SerialNumber and passes it to the base's GetCachedValueAsync.
 * RetrieveValueToCacheAsync lists the storage devices for a resolved device, and GetDefaultValue
 * supplies an empty immutable list as the fallback. Only the administrator access level is
 * declared valid.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Sites.Access.User;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
    internal class NvrDevicesCache : NvrCacheBase<IImmutableList<NvrListedStorageDevice>>, INvrDevicesCache
    {
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } =
        {
            UserAccessLevel.Administrator
        };

        private readonly INvrStorageApiService nvrStorageApiService;

        public NvrDevicesCache(INvrService nvrService,
                               IDeviceSerialLocker deviceSerialLocker,
                               ISimpleTaskCache<SerialNumber> simpleTaskCache,
                               INvrStorageApiService nvrStorageApiService,
                               ICurrentUserAccessLevelService currentUserAccessLevelService)
            : base(nvrService, deviceSerialLocker, simpleTaskCache, currentUserAccessLevelService)
        {
            this.nvrStorageApiService = nvrStorageApiService;
        }

        public Task<IImmutableList<NvrListedStorageDevice>> GetAsync(string serial)
        {
            // The string is checked for null or whitespace before the explicit conversion to
            // SerialNumber. A blank value such as "  " therefore never reaches the cache as a key.
            Parameter.RequiresNotNullOrWhiteSpace(serial);

            // The explicit cast turns the checked string into the SerialNumber key type used by
            // the base class and by the other recorder caches.
            return GetCachedValueAsync((SerialNumber)serial);
        }

        protected override Task<IImmutableList<NvrListedStorageDevice>> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
        {
            return nvrStorageApiService.ListStorageDevicesAsync(device, ct);
        }

        protected override IImmutableList<NvrListedStorageDevice> GetDefaultValue(SerialNumber serial)
        {
            // The fallback is an empty immutable list, so a caller that receives it cannot change
            // it.
            return ImmutableList.Create<NvrListedStorageDevice>();
        }
    }
}

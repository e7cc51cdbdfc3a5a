/*
 * Caches each NVR's stream profiles per serial number on top of NvrCacheBase;
 * StreamProfilesCacheService reads these lists and filters them per camera. The base class handles
 * the caching, while this class supplies the fetch through the stream profile client wrapper and
 * an empty default.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Vapix.StreamProfiles;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
    internal class NvrStreamProfilesCache : NvrCacheBase<IEnumerable<StreamProfile>>, INvrStreamProfilesCache
    {
        private readonly IStreamProfileClientWrapper streamProfileClientWrapper;

        public NvrStreamProfilesCache(
            IStreamProfileClientWrapper streamProfileClientWrapper,
            INvrService nvrService,
            IDeviceSerialLocker deviceSerialLocker,
            ISimpleTaskCache<SerialNumber> taskCache,
            ICurrentUserAccessLevelService currentUserAccessLevelService) 
            : base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
        {
            this.streamProfileClientWrapper = streamProfileClientWrapper;
        }

        public Task<IEnumerable<StreamProfile>> GetStreamProfilesAsync(SerialNumber serialNumber)
        {
            return GetCachedValueAsync(serialNumber);
        }

        /// <summary>
        /// Because the default is an empty sequence, callers that filter or enumerate the result
        /// need no null check.
        /// </summary>
        protected override IEnumerable<StreamProfile> GetDefaultValue(SerialNumber serialNumber)
        {
            return Enumerable.Empty<StreamProfile>();
        }

        protected override async Task<IEnumerable<StreamProfile>> RetrieveValueToCacheAsync(Device device, System.Threading.CancellationToken ct)
        {
            // A new empty string list is passed on every call, and the awaited profiles are
            // returned as the value to cache.
            return await streamProfileClientWrapper.GetStreamProfilesAsync(device, new List<string>(), ct);
        }
    }
}

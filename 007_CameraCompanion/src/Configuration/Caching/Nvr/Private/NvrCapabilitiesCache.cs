/*
 * Caches each recorder's capabilities by serial number on top of the shared recorder cache base.
 * TryGetAsync passes the serial to the base's GetCachedValueAsync. When a device must be read,
 * RetrieveValueToCacheAsync asks the recorder system service for its capabilities. GetDefaultValue
 * supplies a fallback of null, and only the administrator access level is declared valid.
 */
using System.Threading.Tasks;
using System.Threading;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr.System;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Sites.Access.User;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
    internal class NvrCapabilitiesCache : NvrCacheBase<NvrCapabilitiesInfo>, INvrCapabilitiesCache
    {
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } =
        {
            UserAccessLevel.Administrator
        };

        private readonly INvrSystemService nvrSystemService;

        public NvrCapabilitiesCache(INvrService nvrService,
                                    IDeviceSerialLocker deviceSerialLocker,
                                    ISimpleTaskCache<SerialNumber> taskCache,
                                    INvrSystemService nvrSystemService,
                                    ICurrentUserAccessLevelService currentUserAccessLevelService)
            : base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
        {
            this.nvrSystemService = nvrSystemService;
        }

        public Task<NvrCapabilitiesInfo> TryGetAsync(SerialNumber serialNumber)
        {
            return GetCachedValueAsync(serialNumber);
        }

        protected override NvrCapabilitiesInfo GetDefaultValue(SerialNumber serialNumber)
        {
            // A null fallback means callers have no capabilities object to read and must check for
            // null before using any member of the result.
            return null;
        }

        protected override Task<NvrCapabilitiesInfo> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
        {
            // The capabilities task is handed back unawaited, so the base observes its completion,
            // faults and cancellation directly.
            return nvrSystemService.GetCapabilitiesAsync(device, ct);
        }
    }
}

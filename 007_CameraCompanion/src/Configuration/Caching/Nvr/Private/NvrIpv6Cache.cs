/*
 * Caches each recorder's IPv6 settings by serial number on top of the shared recorder cache base.
 * TryGetAsync passes the serial to the base's GetCachedValueAsync. RetrieveValueToCacheAsync reads
 * the IPv6 information for a resolved device through the recorder network settings service. The
 * fallback from GetDefaultValue is null, and only the administrator access level is declared
 * valid.
 */
using System.Threading.Tasks;
using System.Threading;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Sites.Access.User;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
    internal class NvrIpv6Cache : NvrCacheBase<Ipv6Info>, INvrIpv6Cache
    {
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } =
        {
            UserAccessLevel.Administrator
        };

        private readonly INvrNetworkSettingsService nvrNetworkSettingsService;

        public NvrIpv6Cache(INvrService nvrService,
                            IDeviceSerialLocker deviceSerialLocker,
                            ISimpleTaskCache<SerialNumber> taskCache,
                            INvrNetworkSettingsService nvrNetworkSettingsService,
                            ICurrentUserAccessLevelService currentUserAccessLevelService)
            : base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
        {
            this.nvrNetworkSettingsService = nvrNetworkSettingsService;
        }

        public Task<Ipv6Info> TryGetAsync(SerialNumber serialNumber)
        {
            return GetCachedValueAsync(serialNumber);
        }

        protected override Ipv6Info GetDefaultValue(SerialNumber serialNumber)
        {
            // Null is the fallback, so the result may carry no IPv6 information, and callers must
            // check it before reading any member.
            return null;
        }

        protected override Task<Ipv6Info> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
        {
            // The service task is returned unawaited, so its outcome reaches the base unchanged.
            return nvrNetworkSettingsService.GetIpv6InfoAsync(device, ct);
        }
    }
}

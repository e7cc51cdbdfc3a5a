/*
 * Caches each NVR's IPv4 configuration per serial number on top of NvrCacheBase, which handles the
 * caching while this class supplies the fetch and the default value. The configuration is
 * retrieved for the device through INvrNetworkSettingsService.
 */
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Sites.Access.User;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
    internal class NvrIpv4Cache : NvrCacheBase<Ipv4Info>, INvrIpv4Cache
    {
        private readonly INvrNetworkSettingsService nvrNetworkSettingsService;

        /// <summary>
        /// Only the Administrator access level is listed as valid for this cache.
        /// </summary>
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } = new[] { UserAccessLevel.Administrator };

        public NvrIpv4Cache(
            INvrService nvrService,
            IDeviceSerialLocker deviceSerialLocker,
            ISimpleTaskCache<SerialNumber> taskCache,
            INvrNetworkSettingsService nvrNetworkSettingsService,
            ICurrentUserAccessLevelService currentUserAccessLevelService) 
            : base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
        {
            this.nvrNetworkSettingsService = nvrNetworkSettingsService;
        }

        public Task<Ipv4Info> TryGetAsync(SerialNumber serialNumber)
        {
            return GetCachedValueAsync(serialNumber);
        }

        /// <summary>
        /// The default is null for every serial number, whereas the stream-profile cache uses an
        /// empty sequence.
        /// </summary>
        protected override Ipv4Info GetDefaultValue(SerialNumber serialNumber)
        {
            return null;
        }

        /// <summary>
        /// Forwards the device and cancellation token unchanged to the network settings service.
        /// </summary>
        protected override Task<Ipv4Info> RetrieveValueToCacheAsync(Device device, System.Threading.CancellationToken ct)
        {
            return nvrNetworkSettingsService.GetIpv4ConfigurationAsync(device, ct);
        }
    }
}

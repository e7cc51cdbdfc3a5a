/*
 * Caches the basic device information of each recorder by serial number, using the shared recorder
 * cache base. TryGetAsync passes the serial to the base's GetCachedValueAsync. When the base needs
 * a value from a resolved device, it calls RetrieveValueToCacheAsync, which reads all properties
 * through the basic device information client wrapper. GetDefaultValue supplies the fallback, and
 * that fallback is null. Only the administrator access level is declared valid.
 */
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
	internal class NvrBasicDeviceInfoCache : NvrCacheBase<IBasicDeviceInformation>, INvrBasicDeviceInfoCache
    {
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } =
        {
            UserAccessLevel.Administrator
        };

        private readonly IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper;

        public NvrBasicDeviceInfoCache(INvrService nvrService,
                                       IDeviceSerialLocker deviceSerialLocker,
                                       ISimpleTaskCache<SerialNumber> taskCache,
                                       IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper,
                                       ICurrentUserAccessLevelService currentUserAccessLevelService)
            : base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
        {
            this.basicDeviceInformationClientWrapper = basicDeviceInformationClientWrapper;
        }

        public Task<IBasicDeviceInformation> TryGetAsync(SerialNumber serialNumber)
        {
            return GetCachedValueAsync(serialNumber);
        }

        protected override IBasicDeviceInformation GetDefaultValue(SerialNumber serialNumber)
        {
            // Null is the fallback, so a caller that gets the fallback from the base receives no
            // information object and must test for null before using it.
            return null;
        }

        protected override Task<IBasicDeviceInformation> RetrieveValueToCacheAsync(Device device, System.Threading.CancellationToken ct)
        {
            // The wrapper's task is returned directly instead of being awaited, so its result,
            // faults and cancellation pass to the base as they are.
            return basicDeviceInformationClientWrapper.GetAllPropertiesAsync(device, ct);
        }
	}
}

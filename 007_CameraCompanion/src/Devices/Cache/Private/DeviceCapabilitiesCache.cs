/*
 * Serves cached device capabilities per serial number on top of DeviceParameterCacheBase, with
 * DeviceCapabilitiesParser turning parameter responses into values and the injected task cache
 * holding them. GetDefaultValue supplies the default value the base class asks for, with every
 * capability reported as unsupported.
 */
#pragma warning disable IDE0060 // Temp hack to remove unused compiler warning IDE0060.
#nullable enable
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix.Parameters;
using Telvonex.Vapix.Parameters.Properties;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using Common;

namespace CameraCompanion.Devices.Cache.Private;

[SingleInstance]
internal class DeviceCapabilitiesCache : DeviceParameterCacheBase<DeviceCapabilities>, IDeviceCapabilitiesCache
{
    public DeviceCapabilitiesCache(DeviceCapabilitiesParser deviceCapabilitiesParser,
        ITaskCache<SerialNumber, DeviceCapabilities> taskCache)
        : base(deviceCapabilitiesParser, taskCache)
    {
    }

    public Task<DeviceCapabilities> GetDeviceCapabilitiesAsync(SerialNumber serialNumber)
    {
        return GetCachedValueAsync(serialNumber);
    }

    protected override DeviceCapabilities GetDefaultValue(SerialNumber serialNumber)
    {
        // The five flags follow the parser's constructor order: application support, PIR, light,
        // local storage and network storage, all false here.
        return new DeviceCapabilities(
            false,
            false,
            false,
            false,
            false
            );
    }
}

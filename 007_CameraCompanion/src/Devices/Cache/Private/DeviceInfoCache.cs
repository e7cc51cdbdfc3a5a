/*
 * Caches DeviceInfo per serial number through DeviceParameterCacheBase, with DeviceInfoParser
 * converting parameter responses into values. Lookups take either a serial number or a Device,
 * whose SerialNumber is forwarded to the same cached call, and GetDefaultValue supplies
 * DeviceInfo.Empty as the default.
 */
#nullable enable
#pragma warning disable IDE0060 // Remove unused compiler warning

namespace CameraCompanion.Devices.Cache.Private;

using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using global::Common;

[SingleInstance]
internal class DeviceInfoCache : DeviceParameterCacheBase<DeviceInfo>, IDeviceInfoCache
{
    public DeviceInfoCache(
        DeviceInfoParser deviceInfoParser,
        ITaskCache<SerialNumber, DeviceInfo> taskCache
        ) : base(deviceInfoParser, taskCache)
    {
    }

    public Task<DeviceInfo> GetDeviceInfoAsync(SerialNumber serialNumber)
    {
        return GetCachedValueAsync(serialNumber);
    }

    public Task<DeviceInfo> GetDeviceInfoAsync(Device device)
    {
        return GetDeviceInfoAsync(device.SerialNumber);
    }

    protected override DeviceInfo GetDefaultValue(SerialNumber serialNumber)
    {
        return DeviceInfo.Empty;
    }
}

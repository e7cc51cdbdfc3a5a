/*
 * Reports whether any devices are waiting for a refresh, refreshes the valid ones except an
 * optional ignore list, or refreshes a single device.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Cache.RefreshCommand
{
    internal interface IConfigurationCacheRefresher
    {
        bool HasDevicesToRefresh();

        Task RefreshValidDevicesAsync(IImmutableList<SerialNumber> ignoreList = null);

        Task RefreshAsync(SerialNumber serialNumber);
    }
}

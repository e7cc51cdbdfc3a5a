/*
 * Decides whether a device is a door station from the product type in its cached device info, and
 * turns the expected lookup failures into a false result.
 */
#region Namespaces

namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.Cache;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.LiveView.DoorStation;

    #endregion

    internal class DoorStationService : IDoorStationService
    {
        private readonly IDeviceInfoCache deviceInfoCache;

        public DoorStationService(IDeviceInfoCache deviceInfoCache)
        {
            this.deviceInfoCache = deviceInfoCache;
        }

        public async Task<bool> IsDoorStationAsync(Device device)
        {
            try
            {
                var deviceInfo = await this.deviceInfoCache.GetDeviceInfoAsync(device);
                // Any other product type falls through to false.
                if (deviceInfo.ProductType == ProductType.DoorStation)
                {
                    return true;
                }
            }
            catch (CameraRemovedException exception)
            {
                // A removed camera or a Vapix communication failure is logged and treated as not a
                // door station. Any other exception goes on to the caller.
                Log.Warn($"Device {device} could not be found", exception);
            }
            catch (Telvonex.Vapix.VapixException exception)
            {
                Log.Warn($"Failed to communicate with {device}", exception);
            }

            return false;
        }
    }
}

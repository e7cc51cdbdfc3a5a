/*
 * Returns a device's native image height as an int, looked up by serial number.
 */
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Cache
{
    internal interface INativeImageHeightCache
    {
        Task<int> GetNativeImageHeightAsync(SerialNumber serial);
    }
}

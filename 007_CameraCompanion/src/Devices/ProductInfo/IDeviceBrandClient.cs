/*
 * Fetches brand info for a device at a given address, cancellably.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.ProductInfo
{
    public interface IDeviceBrandClient
    {
        Task<DeviceBrandInfo> GetBrandInfoAsync(string address, CancellationToken ct);
    }
}

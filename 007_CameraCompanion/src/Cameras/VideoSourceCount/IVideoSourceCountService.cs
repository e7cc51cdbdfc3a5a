/*
 * Gets a device's video source count by serial number and product type, and stores a count,
 * returning a bool result.
 */
using CameraCompanion.Devices.ProductInfo;
using System.Threading.Tasks;
using Common;
using System.Threading;

namespace CameraCompanion.Cameras.VideoSourceCount
{
    public interface IVideoSourceCountService
    {
        Task<int> GetAsync(SerialNumber serialNumber, ProductType productType, CancellationToken ct);

        Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, int videoSourceCount,  CancellationToken ct);
    }
}

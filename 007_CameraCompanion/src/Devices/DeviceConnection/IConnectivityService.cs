/*
 * Checks connectivity to a device for a product type and returns one ConnectivityResult,
 * cancellable through ct.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.DeviceConnection
{
    internal interface IConnectivityService
    {
        Task<ConnectivityResult> CheckConnectivityAsync(ProductType productType, Device device, CancellationToken ct);
    }
}

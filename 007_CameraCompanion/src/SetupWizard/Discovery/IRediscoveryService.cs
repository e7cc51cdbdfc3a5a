using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.SetupWizard.Discovery
{
    /// <summary>
    /// Waits until the device shows up again, for example after a restart, and returns its
    /// connection status.
    /// </summary>
    public interface IRediscoveryService
    {
        /// <summary>
        /// Waits until the device is found again and returns its connection status.
        /// </summary>
        /// <param name="productType">The product type.</param>
        /// <param name="device">The device to wait for.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>The connection status of the device.</returns>
        Task<ConnectionStatus> WaitForDeviceAsync(ProductType productType, Device device, CancellationToken ct);
    }
}

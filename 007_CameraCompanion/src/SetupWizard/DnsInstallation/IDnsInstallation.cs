using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.SetupWizard.DnsInstallation
{
    /// <summary>
    /// The DNS installation service interface.
    /// </summary>
    internal interface IDnsInstallation
    {
        /// <summary>
        /// Installs the DNS setting for a specified device.
        /// </summary>
        /// <param name="device">
        /// The device to install settings on.
        /// </param>
        /// <param name="productType">
        /// The product type of the device.
        /// </param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>
        /// Whether the installation succeeded or not.
        /// </returns>
        Task<bool> InstallDnsAsync(Device device, ProductType productType, CancellationToken ct);
    }
}

using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.SetupWizard.IPv6
{
    /// <summary>
    /// The IPv6 installation service interface.
    /// </summary>
    internal interface IIpv6Installation
    {
        /// <summary>
        /// Enable Ipv6 on device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="productType">The product type.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>The installation result.</returns>
        Task<bool> EnableIpV6Async(Device device, ProductType productType, CancellationToken ct);
    }
}

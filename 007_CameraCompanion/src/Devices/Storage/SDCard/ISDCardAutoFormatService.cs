/*
 * Sets SD card auto-format on a device, given its product type, in one asynchronous call.
 */
using System.Threading.Tasks;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.ProductInfo;
using Common.Logging;
using System.Threading;

namespace CameraCompanion.Devices.Storage.SDCard
{
    public interface ISDCardAutoFormatService
    {
        Task SetAutoFormatAsync(Device device, ProductType productType, CancellationToken ct);
    }
}

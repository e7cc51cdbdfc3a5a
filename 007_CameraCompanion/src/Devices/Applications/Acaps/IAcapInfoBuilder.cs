using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.Applications.Acaps
{
    internal interface IAcapInfoBuilder
    {
        Task<AcapInstallInfo> BuildAsync(Device device, ProductType productType, CancellationToken ct);
    }
}

using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras.AddCameras.Private;
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Cameras.AddCameras
{
    internal interface IAddDeviceInfoRetriever
    {
        Task<AddDeviceInfo> GetAsync(SerialNumber serialNumber, NetworkCredential credential, ProductType productType, CancellationToken ct);
    }
}

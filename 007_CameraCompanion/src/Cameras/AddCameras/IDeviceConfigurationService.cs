using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras.AddCameras.Private;
using Common;

namespace CameraCompanion.Cameras.AddCameras
{
    internal interface IDeviceConfigurationService
    {
        Task<AddDeviceInfo> TryGetDeviceConfigurationAsync(SerialNumber serialNumber, NetworkCredential credentials, CancellationToken ct);
    }
}

using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Attributes
{
    internal interface ICameraAttributeRetriever
    {
        Task<DeviceAttributes> GetAsync(Device device, CancellationToken ct);
    }
}

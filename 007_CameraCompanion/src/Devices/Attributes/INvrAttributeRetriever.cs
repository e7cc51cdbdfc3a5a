using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Attributes
{
    internal interface INvrAttributeRetriever
    {
        Task<DeviceAttributes> GetAsync(Device device, CancellationToken ct);
    }
}

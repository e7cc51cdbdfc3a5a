using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Api
{
    internal interface IApiDescriptionsRetriever
    {
        Task<IApiDescriptions> GetAsync(Device device, CancellationToken ct);
    }
}

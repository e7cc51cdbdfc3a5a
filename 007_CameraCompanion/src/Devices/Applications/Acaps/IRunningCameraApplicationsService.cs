using CameraCompanion.Common.Service;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Applications.Acaps
{
    internal interface IRunningCameraApplicationsService
    {
        Task<ServiceResponse<IImmutableList<string>>> GetNamesAsync(Device device, CancellationToken ct);
    }
}

/*
 * Checks whether a device supports Vmd lite in two forms: a plain form returning a bool and a Safe
 * form that wraps the bool in a ServiceResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.MotionDetection
{
    public interface IVmdLiteSupportService
    {
        Task<bool> IsVmdLiteSupportedAsync(Device device, CancellationToken ct);
        Task<ServiceResponse<bool>> SafeIsVmdLiteSupportedAsync(Device device, CancellationToken ct);
    }
}

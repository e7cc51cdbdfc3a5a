/*
 * Wraps a cancellable asynchronous fetch of a device's lens parameters, returned as the Vapix
 * LensParam type.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.LensParam.Private
{
    internal interface ILensParamClientWrapper
    {
        Task<Telvonex.Vapix.LensParameters.LensParam> GetVapixLensParamAsync(Device device, CancellationToken ct);
    }
}

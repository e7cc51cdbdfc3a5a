/*
 * Fetches a device's tilt orientation by serial number, asynchronously and cancellable.
 */
using Common;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.TiltOrientations.Private
{
    internal interface ITiltOrientationRetriever
    {
        Task<TiltOrientation> GetAsync(SerialNumber serialNumber, CancellationToken ct);
    }
}

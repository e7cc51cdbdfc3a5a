/*
 * Reads and stores tilt orientation per device serial number; the store call returns a bool
 * result.
 */
using Common;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.TiltOrientations
{
    public interface ITiltOrientationService
    {
        Task<TiltOrientation> GetAsync(SerialNumber serialNumber, CancellationToken ct);

        Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, TiltOrientation tiltOrientation,  CancellationToken ct);
    }
}

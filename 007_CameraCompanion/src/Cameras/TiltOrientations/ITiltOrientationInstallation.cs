/*
 * Sets a device's tilt orientation asynchronously, given the device and the chosen
 * TiltOrientation, cancellable by token.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.TiltOrientations
{
    internal interface ITiltOrientationInstallation
    {
        Task SetTiltOrientationAsync(Device device, TiltOrientation tiltOrientation, CancellationToken ct);
    }
}

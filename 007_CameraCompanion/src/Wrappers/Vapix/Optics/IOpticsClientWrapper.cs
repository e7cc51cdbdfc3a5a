/*
 * Declares optics operations on a camera: triggering autofocus and reading setup positions and
 * capabilities. It also inherits IImageSettingsPersister, so a single implementation serves both
 * roles.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ImageSettings;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Optics;

namespace CameraCompanion.Wrappers.Vapix.Optics
{
    interface IOpticsClientWrapper : IImageSettingsPersister
    {
        Task PerformAutoFocusAsync(Camera camera, CancellationToken ct);
        Task<OpticsSetupPositions> GetOpticsSetupPositionAsync(Camera camera, CancellationToken ct);
        Task<OpticsSetupCapabilities> GetOpticsSetupCapabilitiesAsync(Camera camera, CancellationToken ct);
    }
}

/*
 * Declares camera optics operations: triggering autofocus and reading the optics setup positions
 * and capabilities, plus the parameter writes inherited from IImageSettingsPersister. Each call is
 * asynchronous and takes a cancellation token.
 */
using CameraCompanion.Cameras.ImageSettings;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.FocusAndZoom
{
    internal interface IOpticsService : IImageSettingsPersister
    {
        Task PerformAutoFocusAsync(Camera camera, CancellationToken ct);
        Task<Telvonex.Vapix.Optics.OpticsSetupPositions> GetOpticsSetupPositionAsync(Camera camera, CancellationToken ct);
        Task<Telvonex.Vapix.Optics.OpticsSetupCapabilities> GetOpticSetupCapabilitiesAsync(Camera camera, CancellationToken ct);
    }
}

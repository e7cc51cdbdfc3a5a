/*
 * Public cancellable step setting overlay parameters on one video source of a Camera.
 */
using CameraCompanion.Cameras;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    public interface IOverlayParameterInstallationService
    {
        Task SetParametersAsync(Camera camera, uint videoSourceIndex, CancellationToken ct);
    }
}

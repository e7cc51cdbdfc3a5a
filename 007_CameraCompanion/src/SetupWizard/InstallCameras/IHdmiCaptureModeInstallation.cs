/*
 * A cancellable step that may set HDMI capture mode for one video source of a Device from its
 * TiltOrientation.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Devices;

namespace CameraCompanion.SetupWizard.InstallCameras
{
    public interface IHdmiCaptureModeInstallation
    {
        Task SetHdmiCaptureModeIfSupportedAsync(Device device, TiltOrientation tiltOrientation, uint videoSourceIndex,
            CancellationToken ct);
    }
}

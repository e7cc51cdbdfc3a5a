/*
 * Public contract for installing an application on a Device, given its DeviceCapabilities; the
 * cancellable task yields no result.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.Cache;

namespace CameraCompanion.SetupWizard.InstallCameras
{
    public interface IAcapInstallationPlugin
    {
        Task InstallApplicationAsync(Device device, DeviceCapabilities deviceCapabilities, CancellationToken ct);
    }
}

/*
 * Installs the Acaps a Device needs, guided by its DeviceCapabilities; one cancellable call, no
 * result.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    interface IAcapInstallationService
    {
        Task InstallAcapsAsync(Device device, DeviceCapabilities deviceCapabilities, CancellationToken ct);
    }
}

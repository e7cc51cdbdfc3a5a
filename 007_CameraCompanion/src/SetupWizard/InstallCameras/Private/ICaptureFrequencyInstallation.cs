/*
 * Cancellable step that installs capture frequency on a Device, taking no location argument.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    interface ICaptureFrequencyInstallation
    {
        Task InstallCaptureFrequencyAsync(Device device, CancellationToken ct);
    }
}

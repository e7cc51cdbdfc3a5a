/*
 * Installation plugin that installs and configures VMD on a device during setup. It reports
 * progress through the mediator as device install status notifications keyed by serial number. A
 * trace-level ConfiguringVmd status is sent before the install, and an error status follows only
 * if installing or configuring failed.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.SetupWizard;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.SetupWizard.InstallCameras;
using Common.Mediating;

namespace CameraCompanion.Recordings.MotionDetection.Private
{
    internal class VmdInstallationService : IAcapInstallationPlugin
    {
        private readonly IVmdService vmdService;
        private readonly IMediator mediator;

        public VmdInstallationService(IVmdService vmdService, IMediator mediator)
        {
            this.vmdService = vmdService;
            this.mediator = mediator;
        }

        public async Task InstallApplicationAsync(Device device, DeviceCapabilities deviceCapabilities, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.ConfiguringVmd, StatusType.Trace);
            var installResult = await vmdService.InstallVmdAsync(device, ct);
            // Only the two failure results produce a notification; any other result, including
            // success, sends nothing further from this plugin, so ConfiguringVmd is the last
            // status it reports in that case.
            switch (installResult)
            {
                case InstallVmdResult.FailedToInstall:
                    NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.FailedToInstallVmdAcap, StatusType.Error);
                    break;
                case InstallVmdResult.FailedToConfigure:
                    NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.FailedToConfigureVmd, StatusType.Error);
                    break;
            }
        }

        private void NotifyInstallationProgressForDevice(Device device, DeviceInstallationStatus status, StatusType statusType)
        {
            // Notifications carry only the serial number, status and severity, so receivers
            // identify the device by serial number.
            mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status, statusType));
        }
    }
}

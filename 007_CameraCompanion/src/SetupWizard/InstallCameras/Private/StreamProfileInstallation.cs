/*
 * Adds any missing default stream profiles to a camera during installation. It publishes the
 * ConfiguringRecordings status and builds StreamProfileParameters from the camera's device, the
 * camera and the product type. It then hands those parameters to the configuration service. A
 * VapixException is logged and reported as an error rather than failing the install.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.SetupWizard.Finish;
using Common.Mediating;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    internal class StreamProfileInstallation : IStreamProfileInstallation
    {
        private readonly IStreamProfilesConfigurationService streamProfilesConfigurationService;
        private readonly IMediator mediator;

        public StreamProfileInstallation(IStreamProfilesConfigurationService streamProfilesConfigurationService, IMediator mediator)
        {
            this.streamProfilesConfigurationService = streamProfilesConfigurationService;
            this.mediator = mediator;
        }

        public async Task InstallAsync(Camera camera, ProductType productType, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);

            using (Log.CreateDisposableContext())
            {
                mediator.NotifyNewData(new DeviceInstallStatusNotification(camera.SerialNumber, DeviceInstallationStatus.ConfiguringRecordings));

                var parameters = new StreamProfileParameters(camera.Device, productType, camera, productType);
                // Only VapixException is caught. Any other exception type propagates to the caller
                // after the log context is disposed.
                try
                {
                    await this.streamProfilesConfigurationService.InstallMissingDefaultProfilesAsync(parameters, ct);
                }
                catch (VapixException ex)
                {
                    Log.Warn($"Failed to configure stream profiles for {camera}. {ex}");
                    // The failure notification carries the camera's video source index as its
                    // source, so the error names which video source of the device failed.
                    mediator.NotifyNewData(new DeviceInstallStatusNotification(camera.SerialNumber, DeviceInstallationStatus.FailedToConfigureStreamProfiles, statusType: StatusType.Error, source: camera.VideoSourceIndex));
                }
            }
        }
    }
}

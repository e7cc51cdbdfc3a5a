/*
 * Sets a device's capture frequency from the numeric location returned by the location service. A
 * VapixException is logged and turned into a FailedToConfigureCaptureFrequency notification
 * instead of being rethrown, so installation goes on. Other exceptions, and any error from reading
 * the location, reach the caller.
 */
namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    using global::Common.Mediating;
    using Finish;
    using System.Threading;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Cameras;
    using CaptureFrequency;
    using Devices;
    using System.Threading.Tasks;

    internal class CaptureFrequencyInstallation : ICaptureFrequencyInstallation
    {
        private readonly ICaptureFrequencyService captureFrequencyService;
        private readonly ILocationService locationService;
        private readonly IMediator mediator;

        public CaptureFrequencyInstallation(
            ICaptureFrequencyService captureFrequencyService,
            ILocationService locationService,
            IMediator mediator)
        {
            this.captureFrequencyService = captureFrequencyService;
            this.locationService = locationService;
            this.mediator = mediator;
        }

        public async Task InstallCaptureFrequencyAsync(Device device, CancellationToken ct)
        {
            // The location is read and logged before the call so the log shows the value even if
            // setting fails.
            int currentLocation = this.locationService.GetCurrentLocation();
            Log.Info($"Preparing to set capture frequency for location: {currentLocation} on device {device}");
            try {
                await this.captureFrequencyService.SetCaptureFrequencyAsync(device, currentLocation, ct);
            } catch (VapixException ex) {
                Log.Warn($"Failed to set up capture frequency on device: {device}. error: {ex}");
                this.mediator.NotifyNewData(new DeviceInstallStatusNotification(
                        device.SerialNumber,
                        DeviceInstallationStatus.FailedToConfigureCaptureFrequency));
            }
        }
    }
}

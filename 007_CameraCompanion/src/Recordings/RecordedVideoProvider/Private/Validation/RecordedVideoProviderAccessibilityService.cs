/*
 * Watches connection status changes. When the device whose status changed is a PritaRo recorder,
 * it requests validation of every camera whose recorded video provider is that recorder. Start
 * subscribes and Dispose ends the subscription. Each notification starts its own check, whose task
 * goes to FailOnFaulted instead of being awaited. Cameras are checked in parallel, and each match
 * publishes one validation request.
 */
namespace CameraCompanion.Recordings.RecordedVideoProvider.Private.Validation
{
    using System;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration.Validators;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.ProductInfo;

    using global::Common;

    [SingleInstance]
    internal class RecordedVideoProviderAccessibilityService : IAutoStartedPlugin, IDisposable
    {
        private readonly IConnectionStatusService connectionStatusService;
        private readonly IProductTypeService productTypeService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly ICameraService cameraService;
        private readonly IValidationRequestedPublisher validationRequestedPublisher;

        /// <summary>
        /// Stays null until Start runs; Dispose handles that case with the null-conditional call.
        /// </summary>
        private IDisposable connectionStatusSubscription;

        public RecordedVideoProviderAccessibilityService(
            IConnectionStatusService connectionStatusService,
            IProductTypeService productTypeService,
            IRecordedVideoProviderService recordedVideoProviderService,
            ICameraService cameraService,
            IValidationRequestedPublisher validationRequestedPublisher)
        {
            this.connectionStatusService = connectionStatusService;
            this.productTypeService = productTypeService;
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.cameraService = cameraService;
            this.validationRequestedPublisher = validationRequestedPublisher;
        }

        public void Start()
        {
            // The handler does not wait for the task, so checks for several notifications can run
            // at the same time.
            this.connectionStatusSubscription = this.connectionStatusService.ConnectionStatusChanged.Subscribe(
                notification => this.ValidateAffectedDevicesAsync(notification.SerialNumber).FailOnFaulted());
        }

        public void Dispose()
        {
            this.connectionStatusSubscription?.Dispose();
        }

        public async Task ValidateAffectedDevicesAsync(string recorderSerialNumber)
        {
            using (Log.CreateDisposableContext((string)null))
            {
                // Status changes of cameras and other product types are ignored.
                if (this.productTypeService.Get(recorderSerialNumber) != ProductType.PritaRo)
                {
                    Log.Debug("The device is not a recorder, returning.");
                    return;
                }

                // Every camera is checked, because which recorder serves a camera is only known
                // after asking the provider service for that camera.
                await Task.WhenAll(this.cameraService.Cameras.Select(camera => this.ValidateCameraAsync(recorderSerialNumber, camera)));
            }
        }

        private async Task ValidateCameraAsync(string recorderSerialNumber, Camera camera)
        {
            using (Log.CreateDisposableContext((string)null))
            {
                Log.Debug($"Getting recorded video provider for {camera.SerialNumber}.");
                // No cancellation is passed; Task.WhenAll in the caller waits until this lookup
                // finishes.
                var recordedVideoProvider = await this.recordedVideoProviderService.GetDeviceAsync(camera.SerialNumber, CancellationToken.None);

                Log.Debug($"Recorded video provider for {camera.SerialNumber} is {recordedVideoProvider.SerialNumber}.");
                if (recordedVideoProvider.SerialNumber == recorderSerialNumber)
                {
                    Log.Debug($"Validating {camera}.");
                    // Only cameras whose provider is the recorder that changed status get a
                    // request.
                    this.validationRequestedPublisher.Publish(camera.Id, camera.SerialNumber, false);
                }
            }
        }
    }
}

/*
 * Runs the configuration validator plugins on cameras and publishes the results. Requests arrive
 * through the notifier subscribed to in the constructor, or through direct calls to
 * ValidateConfigurationAsync; either way one camera or all cameras of a device are validated
 * concurrently. Each camera's outcome goes to the camera error service as a validation error or
 * exception, or to the status service as success, and a device-level status follows once the
 * cameras are done. Disposing ends the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.Validators.Private.Notification;
using CameraCompanion.Telemetry;
using Common.Telemetry;
using CameraErrorStatus = CameraCompanion.Cameras.ErrorStatus;

using static Telvonex.Core.Logging.Log; 

namespace CameraCompanion.Configuration.Validators.Private
{
    [SingleInstance]
    internal class ValidatorService : IValidatorService, IAutoStartedPlugin, IDisposable
    {
        private readonly IEnumerable<IConfigurationValidatorPlugin> validatorPlugins;
        private readonly ICameraService cameraService;
        private readonly CameraErrorStatus.ICameraErrorService cameraErrorService;
        private readonly IConfigurationStatusService configurationStatusService;
        private readonly IDisposable validationRequestedSubscription;
        private readonly ISiteInformationTracker siteInformationTracker;

        public ValidatorService(IEnumerable<IConfigurationValidatorPlugin> validatorPlugins, ICameraService cameraService,
            CameraErrorStatus.ICameraErrorService cameraErrorService,
            IConfigurationStatusService configurationStatusService, IValidationRequestedNotifier validationRequestedNotifier,
            ISiteInformationTracker siteInformationTracker)
        {
            this.validatorPlugins = validatorPlugins;
            this.cameraService = cameraService;
            this.cameraErrorService = cameraErrorService;
            this.configurationStatusService = configurationStatusService;
            this.siteInformationTracker = siteInformationTracker;
            
            // Each notification starts validation without being awaited; FailOnFaulted is applied
            // to the returned task.
            validationRequestedSubscription = validationRequestedNotifier.ValidationRequested.Subscribe(n => HandleValidationRequestedAsync(n).FailOnFaulted());
        }

        public async Task ValidateConfigurationAsync(global::Common.SerialNumber serialNumber, CameraId cameraId, bool validateDevice)
        {
            if (validateDevice)
            {
                var cameras = cameraService.GetCamerasForDevice(cameraId);
                // Validation runs concurrently for every camera of the device; each camera catches
                // its own non-fatal errors, so one failure does not stop the others.
                await Task.WhenAll(Context(() => cameras.Select(ValidateSingleCameraAsync)));
            }
            else
            {
                // An unknown camera id skips validation but still reaches the device status below.
                if (cameraService.TryGetCamera(cameraId, out var camera))
                {
                    await Context(() => ValidateSingleCameraAsync(camera));
                }
            }

            // Sent after validation in both paths with empty operation states, whatever the
            // cameras' results.
            configurationStatusService.NotifyStatus(new DeviceConfigurationStatusNotification(serialNumber, Enumerable.Empty<OperationState>(), null));
        }

        public void Dispose()
        {
            validationRequestedSubscription.Dispose();
        }

        /// <summary>
        /// Empty: the work starts with the subscription in the constructor.
        /// </summary>
        public void Start()
        {
        }

        private Task HandleValidationRequestedAsync(ValidationRequiredNotification notification)
        {
            // A missing camera id becomes the default CameraId.
            return ValidateConfigurationAsync(notification.SerialNumber, notification.CameraId.GetValueOrDefault(), notification.ValidateDevice);
        }

        private async Task ValidateSingleCameraAsync(Camera camera)
        {
            try
            {
                Info($"Validating. {camera}.");
                // All plugins run concurrently; results sort by Priority and the first failure
                // wins, OrderBy being stable for ties. Example: with two failures, only the one
                // whose Priority sorts first is reported and the other is dropped.
                var failedValidation =
                    (await Task.WhenAll(validatorPlugins.Select(p => p.ValidateAsync(camera))))
                    .OrderBy(v => v.Priority)
                    .FirstOrDefault(v => !v.IsOk);

                if (failedValidation != null)
                {
                    Warn($"Failed validation. {camera}.");
                    cameraErrorService.ReportValidationError(failedValidation.Error);
                    // Only configuration errors are also sent to telemetry.
                    if (failedValidation.Error is CameraErrorStatus.ConfigurationError)
                    {
                        await TrackFailedValidationResultAsync(failedValidation);
                    }
                }
                else
                {
                    Info($"Passed validation. {camera}.");
                    // Success is reported per camera with empty operation states.
                    NotifySuccessfulOperation(camera);
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // A non-fatal exception from any plugin aborts this camera's whole validation and
                // is logged and reported as an error for it.
                Error($"Validation exception for {camera}. {ex}.");
                cameraErrorService.ReportError(camera, ex);
            }
        }

        private async Task TrackFailedValidationResultAsync(Configuration.Validators.ValidationResult failedValidation)
        {
            // The tracked camera comes from the error, not from the caller.
            Camera camera = failedValidation.Error.Camera;
            TrackData trackData = TrackData.Create().AddErrorMessage(failedValidation.Error.TrackName).AddConfigurationStatus(failedValidation.Error.ConfigurationStatus);
            await siteInformationTracker.TrackCameraErrorInformationAsync(camera, trackData);
        }

        private void NotifySuccessfulOperation(Camera camera) => configurationStatusService.NotifyStatus(
            new CameraConfigurationStatusNotification(camera.Id, Enumerable.Empty<OperationState>(), false, null));
    }
}

/*
 * Checks whether a camera's recorded video provider can be reached. A camera that is its own
 * provider passes, and so does one whose provider reports an Ok connection status. Any other
 * status produces a result carrying a RecordedVideoProviderError for the camera. Every result uses
 * the same priority.
 */
namespace CameraCompanion.Recordings.RecordedVideoProvider.Private.Validation
{
    using System.Threading;
    using System.Threading.Tasks;

    using CameraCompanion.Cameras;
    using CameraCompanion.Cameras.ErrorStatus;
    using CameraCompanion.Configuration.Validators;
    using CameraCompanion.Configuration.Validators.Private;
    using CameraCompanion.Devices.DeviceConnection;

    internal class RecordedVideoProviderValidator : IConfigurationValidatorPlugin
    {
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly IConnectionStatusService connectionStatusService;

        public RecordedVideoProviderValidator(
            IRecordedVideoProviderService recordedVideoProviderService,
            IConnectionStatusService connectionStatusService)
        {
            this.recordedVideoProviderService = recordedVideoProviderService;
            this.connectionStatusService = connectionStatusService;
        }

        public async Task<ValidationResult> ValidateAsync(Camera camera)
        {
            var recorderSerialNumber = await this.recordedVideoProviderService.GetAsync(camera.SerialNumber, CancellationToken.None);
            // When the camera is its own provider there is no separate device whose connection
            // matters, so it passes without a status lookup.
            if (camera.SerialNumber.Equals(recorderSerialNumber))
            {
                return new ValidationResult(Priority.RecordedVideoProviderInaccessible);
            }

            // Only Ok passes; any other status, whatever its value, attaches the error for this
            // camera.
            return this.connectionStatusService.GetStatus(recorderSerialNumber) == ConnectionStatus.Ok
                ? new ValidationResult(Priority.RecordedVideoProviderInaccessible)
                : new ValidationResult(Priority.RecordedVideoProviderInaccessible, new RecordedVideoProviderError(camera));
        }
    }
}

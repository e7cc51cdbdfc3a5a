/*
 * Publishes a validation request: serial number, optional CameraId, and whether to validate the
 * device.
 */
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Configuration.Validators
{
    internal interface IValidationRequestedPublisher
    {
        void Publish(CameraId? cameraId, SerialNumber serialNumber, bool validateDevice);
    }
}

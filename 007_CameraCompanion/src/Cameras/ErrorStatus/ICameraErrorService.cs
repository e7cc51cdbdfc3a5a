using System;

namespace CameraCompanion.Cameras.ErrorStatus
{
    /// <summary>
    /// Central place where camera errors are reported, so consumers react to one stream instead of
    /// polling each camera.
    /// </summary>
    public interface ICameraErrorService
    {
        /// <summary>
        /// Consumers can subscribe to when a camera error has occurred.
        /// </summary>
        IObservable<ICameraError> CameraError { get; }

        /// <summary>
        /// Reports a camera error if not already reported.
        /// Throws if we cannot determine if the connection has been established or not.
        /// </summary>
        /// <param name="camera">Camera.</param>
        /// <param name="exception">Exception thrown.</param>
        void ReportError(Camera camera, Exception exception);

        /// <summary>
        /// Reports a validation error. This keeps the error until the camera is reachable.
        /// </summary>
        /// <param name="cameraError">Validation camera error.</param>
        void ReportValidationError(ICameraError cameraError);
    }
}

using System;
using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Configuration.ConfigurationTasks;
using Telvonex.Vapix;

namespace CameraCompanion.Cameras
{
    /// <summary>
    /// Turns what a device call threw into the camera error and configuration status shown for it:
    /// rejected credentials, a device out of reach, or another device error.
    /// </summary>
    internal static class CameraExceptionConverter
    {
        /// <summary>
        /// No exception is Ok; an exception that maps to no camera error is Error.
        /// </summary>
        public static ConfigurationStatus GetConfigurationStatus(Exception exception)
        {
            if (exception == null)
            {
                return ConfigurationStatus.Ok;
            }

            return TryGetCameraError(null, exception, out var cameraError) ? cameraError.ConfigurationStatus : ConfigurationStatus.Error;
        }

        /// <summary>
        /// False for an exception that is not a device error, so the caller can rethrow it.
        /// </summary>
        public static bool TryGetCameraError(Camera camera, Exception exception, out ICameraError cameraError)
        {
            switch (exception)
            {
                case InvalidCredentialsException _:
                    cameraError = new InvalidCredentialsError(camera);
                    return true;
                case NoContactException _:
                case HttpTimeoutException _:
                    cameraError = new NoContactError(camera);
                    return true;
                case VapixException _:
                    cameraError = new CameraError(camera);
                    return true;
                default:
                    cameraError = null;
                    return false;
            }
        }
    }
}

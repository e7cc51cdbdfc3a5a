/*
 * Outcome of configuring motion detection, separating failure from unsupported detectors.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration
{
    internal enum VmdConfigureResult
    {
        Success,
        Failed,
        NotSupported
    }
}

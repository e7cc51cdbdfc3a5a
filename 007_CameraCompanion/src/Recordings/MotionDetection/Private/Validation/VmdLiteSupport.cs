/*
 * Three-state VMDLite support answer, with Unknown when support cannot be stated.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Validation
{
    internal enum VmdLiteSupport
    {
        Yes,
        No,
        Unknown
    }
}

/*
 * Reports whether a feature is supported, through a single read-only flag.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal interface ISupportable
    {
        bool IsSupported { get; }
    }
}

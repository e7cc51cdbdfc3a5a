/*
 * Declares read-only flags for hardware rendering and WPF dewarp support.
 */
namespace CameraCompanion.Media.Video
{
    internal interface IRenderCapabilityService
    {
        bool IsHardwareRenderingSupported { get; }

        bool IsWPFDewarpSupported { get; }
    }
}

/*
 * Holds the parameter names used for optics setup focus, zoom and autofocus.
 */
namespace CameraCompanion.Cameras.FocusAndZoom.Private
{
    internal static class OpticsSetupParameters
    {
        public const string Focus = "afocus";
        public const string Zoom = "azoom";
        public const string AutoFocus = "autofocus";
    }
}

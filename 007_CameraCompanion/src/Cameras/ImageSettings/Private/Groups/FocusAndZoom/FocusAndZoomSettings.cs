/*
 * Immutable holder for the zoom, focus and autofocus settings of one image source. The PTZ
 * settings parser builds it, and the view model provider reads it.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom
{
    using SettingTypes;

    internal class FocusAndZoomSettings
    {
        public FocusAndZoomSettings(IntegerImageSetting zoom, IntegerImageSetting focus,
            BoolImageSetting autofocus)
        {
            Zoom = zoom;
            Focus = focus;
            Autofocus = autofocus;
        }

        public IntegerImageSetting Zoom { get; }

        public IntegerImageSetting Focus { get; }

        public BoolImageSetting Autofocus { get; }
    }
}

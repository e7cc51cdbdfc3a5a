/*
 * Names the seven image settings groups a group view model can belong to.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal enum ImageSettingsGroup
    {
        Appearance,
        Exposure,
        Overlay,
        DayAndNight,
        PrivacyMask,
        FocusZoom,
        Ptz,
    }
}

/*
 * Gives per-image-source paths to the minimum and maximum PTZ zoom and focus values, four bounds
 * in all.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom
{
    internal interface IPtzFocusAndZoomParameterPaths : IImageSettingsParameterPaths
    {
        string GetMaxZoomParameterPath(ImageSourceIndex imageSourceIndex);
        string GetMinZoomParameterPath(ImageSourceIndex imageSourceIndex);
        string GetMaxFocusParameterPath(ImageSourceIndex imageSourceIndex);
        string GetMinFocusParameterPath(ImageSourceIndex imageSourceIndex);
    }
}

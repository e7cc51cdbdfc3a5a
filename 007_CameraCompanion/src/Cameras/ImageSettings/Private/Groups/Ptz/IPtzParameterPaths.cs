/*
 * Adds the PTZ response encoding path for an image source.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
    internal interface IPtzParameterPaths : IImageSettingsParameterPaths
    {
        string GetPtzResponseEncodingPath(ImageSourceIndex imageSourceIndex);
    }
}

/*
 * Gives per-image-source paths for saturation, contrast, brightness and sharpness; unlike
 * IAppearanceParameterPaths it declares no white balance or orientation path.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
    internal interface ILegacyAppearanceParameterPaths : IImageSettingsParameterPaths
    {
        string GetSaturationParameterPath(ImageSourceIndex imageSourceIndex);
        string GetContrastParameterPath(ImageSourceIndex imageSourceIndex);
        string GetBrightnessParameterPath(ImageSourceIndex imageSourceIndex);
        string GetSharpnessParameterPath(ImageSourceIndex imageSourceIndex);
    }
}

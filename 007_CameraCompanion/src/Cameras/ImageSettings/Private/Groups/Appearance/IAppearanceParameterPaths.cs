/*
 * Supplies, for a given image source, the parameter path of each appearance setting, alongside the
 * full path list inherited from IImageSettingsParameterPaths. Every method takes an
 * ImageSourceIndex, so paths are resolved separately for each image source.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
    internal interface IAppearanceParameterPaths : IImageSettingsParameterPaths
    {
        string GetSaturationParameterPath(ImageSourceIndex imageSourceIndex);
        string GetContrastParameterPath(ImageSourceIndex imageSourceIndex);
        string GetBrightnessParameterPath(ImageSourceIndex imageSourceIndex);
        string GetSharpnessParameterPath(ImageSourceIndex imageSourceIndex);
        string GetWhiteBalanceParameterPath(ImageSourceIndex imageSourceIndex);
        string GetOrientationParameterPath(ImageSourceIndex imageSourceIndex);
    }
}

/*
 * Gives, for an image source, the parameter path of each exposure setting, with dynamic contrast
 * split into an enabled path and a separate level path. The inherited GetAllParameterPaths returns
 * a path list for the same image source.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Exposure
{
    internal interface IExposureParameterPaths : IImageSettingsParameterPaths
    {
        string GetFlickerControlParameterPath(ImageSourceIndex imageSourceIndex);
        string GetBlurNoiseTradeOffParameterPath(ImageSourceIndex imageSourceIndex);
        string GetMaxShutterParameterPath(ImageSourceIndex imageSourceIndex);
        string GetMaxGainParameterPath(ImageSourceIndex imageSourceIndex);
        string GetExposureLevelParameterPath(ImageSourceIndex imageSourceIndex);
        string GetWideDynamicRangeParameterPath(ImageSourceIndex imageSourceIndex);
        string GetDynamicContrastEnabledParameterPath(ImageSourceIndex imageSourceIndex);
        string GetDynamicContrastLevelParameterPath(ImageSourceIndex imageSourceIndex);
    }
}

/*
 * Gives per-image-source paths for the IR cut filter and night threshold, each in a fixed-camera
 * and a PTZ-camera variant, so callers pick by camera kind.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight
{
    internal interface IDayAndNightParameterPaths : IImageSettingsParameterPaths
    {
        string GetFixedCamerasIrCutFilterParameterPath(ImageSourceIndex imageSourceIndex);
        string GetPtzCamerasIrCutFilterParameterPath(ImageSourceIndex imageSourceIndex);
        string GetFixedCamerasNightThresholdParameterPath(ImageSourceIndex imageSourceIndex);
        string GetPtzCamerasNightThresholdParameterPath(ImageSourceIndex imageSourceIndex);
    }
}

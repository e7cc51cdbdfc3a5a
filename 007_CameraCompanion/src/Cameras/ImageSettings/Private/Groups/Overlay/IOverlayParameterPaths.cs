/*
 * Gives overlay parameter paths. Text, date and time visibility, overlay text and background color
 * are per image source, while the custom format switches and the date and time formats take no
 * index, so one path serves every image source.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal interface IOverlayParameterPaths : IImageSettingsParameterPaths
    {
        string GetShowTextParameterPath(ImageSourceIndex imageSourceIndex);
        string GetOverlayTextParameterPath(ImageSourceIndex imageSourceIndex);
        string GetShowDateParameterPath(ImageSourceIndex imageSourceIndex);
        string GetCustomDateFormatEnabledParameterPath();
        string GetCustomTimeFormatEnabledParameterPath();
        string GetDateFormatParameterPath();
        string GetShowTimeParameterPath(ImageSourceIndex imageSourceIndex);
        string GetTimeFormatParameterPath();
        string GetBackgroundColorParameterPath(ImageSourceIndex imageSourceIndex);
    }
}

/*
 * Gives privacy mask parameter paths at three scopes. Color is per image source; name, enabled
 * flag, position and size are per image source and mask; resolution, the maximum mask count and
 * the separate-CGI support flag take no index at all.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal interface IPrivacyMaskParameterPaths : IImageSettingsParameterPaths
    {
        string GetColorParameterPath(ImageSourceIndex imageSourceIndex);
        string GetResolutionParameterPath();
        string GetNameParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex);
        string GetIsEnabledParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex);
        string GetXPositionParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex);
        string GetYPositionParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex);
        string GetWidthParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex);
        string GetHeightParameterPath(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex);
        string GetMaxNumberOfPrivacyMasksParameterPath();
        string GetIsPrivacyMaskSupportedThroughSeparateCgiParameterPath();
    }
}

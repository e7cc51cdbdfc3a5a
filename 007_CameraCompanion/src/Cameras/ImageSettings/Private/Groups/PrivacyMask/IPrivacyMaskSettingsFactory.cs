/*
 * Creates default privacy mask settings for an image source and mask index, and default mask
 * positions, both from the native resolution.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal interface IPrivacyMaskSettingsFactory
    {
        PrivacyMaskSettings CreateDefaultPrivacyMaskSettings(
            ImageSourceIndex imageSourceIndex,
            MaskIndex maskIndex,
            Resolution nativeResolution);

        MaskPosition CreateDefaultMaskPosition(Resolution nativeResolution);
    }
}

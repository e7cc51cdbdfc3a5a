/*
 * Builds the settings for a newly added privacy mask. CreateDefaultPrivacyMaskSettings asks the
 * injected path source for each parameter's path, keyed by image source and mask index. It pairs
 * each path with a starting value: a resource-supplied name, enabled, and a rectangle from
 * CreateDefaultMaskPosition. Mask view models also call CreateDefaultMaskPosition on its own to
 * get the fallback rectangle for a mask whose position is empty.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    using System;

    internal sealed class PrivacyMaskSettingsFactory : IPrivacyMaskSettingsFactory
    {
        /// <summary>
        /// A new mask starts 3/8 of the way across and down and covers a quarter of each side, so
        /// 0.375 + 0.25 / 2 = 0.5 puts its centre in the middle of the image.
        /// </summary>
        private const double NewMaskPositionRatio = 0.375;
        private const double NewMaskSizeRatio = 0.25;

        private readonly IPrivacyMaskParameterPaths parameterPaths;

        public PrivacyMaskSettingsFactory(IPrivacyMaskParameterPaths parameterPaths)
        {
            this.parameterPaths = parameterPaths;
        }

        /// <summary>
        /// The given native resolution becomes the mask's ReferenceResolution, so the default
        /// pixels and all later scaling use the same grid.
        /// </summary>
        public PrivacyMaskSettings CreateDefaultPrivacyMaskSettings(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex, Resolution nativeResolution)
        {
            var defaultMaskPosition = CreateDefaultMaskPosition(nativeResolution);
            return new PrivacyMaskSettings(
                maskIndex,
                CreateNameSetting(imageSourceIndex, maskIndex),
                CreateIsEnabledSetting(imageSourceIndex, maskIndex),
                CreateXPositionSetting(imageSourceIndex, maskIndex, defaultMaskPosition.X),
                CreateYPositionSetting(imageSourceIndex, maskIndex, defaultMaskPosition.Y),
                CreateWidthSetting(imageSourceIndex, maskIndex, defaultMaskPosition.Width),
                CreateHeightSetting(imageSourceIndex, maskIndex, defaultMaskPosition.Height),
                nativeResolution);
        }

        public MaskPosition CreateDefaultMaskPosition(Resolution nativeResolution)
        {
            // Example for 1920x1080: X 720, Y 405, width 480, height 270. Convert.ToInt32 rounds
            // to the nearest integer, with halves going to the even neighbour.
            var positionX = Convert.ToInt32(nativeResolution.Width * NewMaskPositionRatio);
            var positionY = Convert.ToInt32(nativeResolution.Height * NewMaskPositionRatio);
            var width = Convert.ToInt32(nativeResolution.Width * NewMaskSizeRatio);
            var height = Convert.ToInt32(nativeResolution.Height * NewMaskSizeRatio);

            MaskPosition maskPosition = new MaskPosition(positionX, positionY, width, height);
            return maskPosition;
        }

        private StringImageSetting CreateNameSetting(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            // A new mask takes its initial name from the localized resources.
            return new StringImageSetting(
                true,
                parameterPaths.GetNameParameterPath(imageSourceIndex, maskIndex),
                Properties.Resources.ImageSettings_NewMask);
        }

        private BoolImageSetting CreateIsEnabledSetting(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex)
        {
            // The enabled flag is written as the strings yes and no, and a new mask starts
            // enabled.
            return new BoolImageSetting(
                true,
                parameterPaths.GetIsEnabledParameterPath(imageSourceIndex, maskIndex),
                true,
                trueValue: "yes",
                falseValue: "no");
        }

        private IntegerImageSetting CreateXPositionSetting(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex, int positionX)
        {
            // Each coordinate setting pairs its own path with the pixel value computed by
            // CreateDefaultMaskPosition.
            return new IntegerImageSetting(
                true,
                parameterPaths.GetXPositionParameterPath(imageSourceIndex, maskIndex),
                positionX);
        }

        private IntegerImageSetting CreateYPositionSetting(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex, int positionY)
        {
            return new IntegerImageSetting(
                true,
                parameterPaths.GetYPositionParameterPath(imageSourceIndex, maskIndex),
                positionY);
        }

        private IntegerImageSetting CreateWidthSetting(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex, int width)
        {
            return new IntegerImageSetting(
                true,
                parameterPaths.GetWidthParameterPath(imageSourceIndex, maskIndex),
                width);
        }

        private IntegerImageSetting CreateHeightSetting(ImageSourceIndex imageSourceIndex, MaskIndex maskIndex, int height)
        {
            return new IntegerImageSetting(
                true,
                parameterPaths.GetHeightParameterPath(imageSourceIndex, maskIndex),
                height);
        }
    }
}

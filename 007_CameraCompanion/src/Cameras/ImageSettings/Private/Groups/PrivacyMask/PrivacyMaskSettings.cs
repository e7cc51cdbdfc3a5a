/*
 * Holds one privacy mask as a fixed bundle of settings: its index, name, enabled flag, position
 * and size, together with the resolution that position and size are measured against. All values
 * are set once in the constructor and exposed read-only, so the factory fills the bundle and the
 * view models only read it.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal sealed class PrivacyMaskSettings
    {
        public PrivacyMaskSettings(
            MaskIndex maskIndex,
            StringImageSetting name,
            BoolImageSetting isEnabled,
            IntegerImageSetting positionX,
            IntegerImageSetting positionY,
            IntegerImageSetting width,
            IntegerImageSetting height,
            Resolution referenceResolution
            )
        {
            MaskIndex = maskIndex;
            Name = name;
            IsEnabled = isEnabled;
            PositionX = positionX;
            PositionY = positionY;
            Width = width;
            Height = height;
            ReferenceResolution = referenceResolution;
        }

        public MaskIndex MaskIndex { get; }

        public StringImageSetting Name { get; }

        public BoolImageSetting IsEnabled { get; }

        public IntegerImageSetting PositionX { get; }

        public IntegerImageSetting PositionY { get; }

        public IntegerImageSetting Width { get; }

        public IntegerImageSetting Height { get; }

        /// <summary>
        /// Pixel grid for X, Y, Width and Height; the view models divide by it to turn pixels into
        /// fractions of the image.
        /// </summary>
        public Resolution ReferenceResolution { get; }
    }
}

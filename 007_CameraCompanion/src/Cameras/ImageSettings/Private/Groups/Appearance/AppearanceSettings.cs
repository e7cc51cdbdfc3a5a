/*
 * Holds the six parsed appearance settings of one image source as a read-only bundle that the
 * parser fills and the view model provider reads.
 */
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
    class AppearanceSettings
    {
        /// <summary>
        /// Stores each argument as given with no checks, so a null setting stays null; the
        /// properties have no setters and cannot change afterwards.
        /// </summary>
        public AppearanceSettings(IntegerImageSetting saturation, IntegerImageSetting contrast, IntegerImageSetting brightness, 
            IntegerImageSetting sharpness, EnumImageSetting whiteBalance, EnumImageSetting orientation)
        {
            Saturation = saturation;
            Contrast = contrast;
            Brightness = brightness;
            Sharpness = sharpness;
            WhiteBalance = whiteBalance;
            Orientation = orientation;
        }

        public IntegerImageSetting Saturation { get; }

        public IntegerImageSetting Contrast { get; }

        public IntegerImageSetting Brightness { get; }

        public IntegerImageSetting Sharpness { get; }

        public EnumImageSetting WhiteBalance { get; }

        public EnumImageSetting Orientation { get; }
    }
}

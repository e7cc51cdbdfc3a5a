/*
 * Holds the eight exposure settings of one image source as typed setting objects. Flicker control,
 * maximum shutter, maximum gain and wide dynamic range are enum settings. Blur-noise trade-off,
 * exposure level and dynamic contrast level are integer settings, and dynamic contrast enabled is
 * a bool.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Exposure
{
    /// <summary>
    /// An immutable snapshot of the exposure settings for one image source, as returned by the
    /// parser.
    /// </summary>
    class ExposureSettings
    {
        /// <summary>
        /// Stores each argument as given, with no null checks. Three arguments are EnumImageSetting
        /// and three are IntegerImageSetting, so two swapped arguments of the same type still
        /// compile; keep the parser's order in line with this list.
        /// </summary>
        public ExposureSettings(EnumImageSetting flickerControl, IntegerImageSetting blurNoiseTradeOff, EnumImageSetting maxShutter,
            EnumImageSetting maxGain, IntegerImageSetting exposureLevel, EnumImageSetting wideDynamicRange,
            BoolImageSetting dynamicContrastEnabled, IntegerImageSetting dynamicContrastLevel)
        {
            FlickerControl = flickerControl;
            BlurNoiseTradeOff = blurNoiseTradeOff;
            MaxShutter = maxShutter;
            MaxGain = maxGain;
            ExposureLevel = exposureLevel;
            WideDynamicRange = wideDynamicRange;
            DynamicContrastEnabled = dynamicContrastEnabled;
            DynamicContrastLevel = dynamicContrastLevel;
        }

        public EnumImageSetting FlickerControl { get; }

        public IntegerImageSetting BlurNoiseTradeOff { get; }

        public EnumImageSetting MaxShutter { get; }

        public EnumImageSetting MaxGain { get; }

        public IntegerImageSetting ExposureLevel { get; }

        public EnumImageSetting WideDynamicRange { get; }

        public BoolImageSetting DynamicContrastEnabled { get; }

        public IntegerImageSetting DynamicContrastLevel { get; }
    }
}

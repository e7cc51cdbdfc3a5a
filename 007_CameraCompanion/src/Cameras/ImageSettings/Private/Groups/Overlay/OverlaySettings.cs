/*
 * Immutable holder for the nine parsed overlay settings, filled once by
 * OverlaySettingsParser.Parse. Each property is get-only and set from the matching constructor
 * argument without null checks. The view model reads the two custom format switches from this
 * object and passes them to DefaultOverlaySettingsApplier.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal class OverlaySettings
    {
        public OverlaySettings(
            BoolImageSetting showText,
            StringImageSetting overlayText,
            BoolImageSetting showDate,
            BoolImageSetting customDateFormatEnabled,
            BoolImageSetting customTimeFormatEnabled,
            StringImageSetting dateFormat,
            BoolImageSetting showTime,
            StringImageSetting timeFormat,
            EnumImageSetting backgroundColor)
        {
            ShowText = showText;
            OverlayText = overlayText;
            ShowDate = showDate;
            CustomDateFormatEnabled = customDateFormatEnabled;
            CustomTimeFormatEnabled = customTimeFormatEnabled;
            DateFormat = dateFormat;
            ShowTime = showTime;
            TimeFormat = timeFormat;
            BackgroundColor = backgroundColor;
        }

        public BoolImageSetting ShowText { get; }

        public StringImageSetting OverlayText { get; }

        public BoolImageSetting ShowDate { get; }

        /// <summary>
        /// This switch, CustomTimeFormatEnabled, DateFormat and TimeFormat come from image-level
        /// paths, not from paths for one image source.
        /// </summary>
        public BoolImageSetting CustomDateFormatEnabled { get; }

        public BoolImageSetting CustomTimeFormatEnabled { get; }

        public StringImageSetting DateFormat { get; }

        public BoolImageSetting ShowTime { get; }

        public StringImageSetting TimeFormat { get; }

        public EnumImageSetting BackgroundColor { get; }
    }
}

/*
 * Builds the setting view models for the overlay tab: show text, overlay text, date format, time
 * format and a combined show date and time toggle. Every view model gets its changes routed
 * through the parameter handler and passes true as the last parameter argument. The date and time
 * format settings are turned into enum settings over fixed strftime-style format lists. Local
 * helpers rewrite each format into a readable label.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    using System;

    using Controls;
    using Properties;
    using SettingTypes;

    using static System.StringFormatExtensions;

    internal class OverlaySettingsViewModelsProvider : IOverlaySettingsViewModelsProvider
    {
        /// <summary>
        /// These are strftime-style patterns, shown to the user as YYYY-MM-DD, MM/DD/YYYY and
        /// DD.MM.YYYY by ToNiceDateFormatValue.
        /// </summary>
        public static readonly string[] PredefinedDateFormats = { "%Y-%m-%d", "%m/%d/%Y", "%d.%m.%Y" };

        /// <summary>
        /// %T and %r must stay equal to TimeFormat24 and TimeFormat12, or ToNiceTimeFormatValue
        /// will not rewrite them.
        /// </summary>
        public static readonly string[] PredefinedTimeFormats = { "%T", "%r" };
        private const string TimeFormat12 = "%r";
        private const string TimeFormat24 = "%T";
        private readonly IParamImageSettingsChangedHandler paramImageSettingsChangedHandler;

        private readonly IImageSettingViewModelProvider imageSettingViewModelProvider;

        public OverlaySettingsViewModelsProvider(IParamImageSettingsChangedHandler paramImageSettingsChangedHandler,
            IImageSettingViewModelProvider imageSettingViewModelProvider)
        {
            this.paramImageSettingsChangedHandler = paramImageSettingsChangedHandler;
            this.imageSettingViewModelProvider = imageSettingViewModelProvider;
        }

        public BoolImageSettingViewModel ProvideShowTextViewModel(OverlaySettings settings)
        {
            var viewModelParameters = new ImageSettingViewModelParameter<BoolImageSetting, bool?>(paramImageSettingsChangedHandler,
                Resources.OverlaySetting_ShowText, settings.ShowText, true);

            return imageSettingViewModelProvider.Provide(viewModelParameters);
        }

        public StringImageSettingViewModel ProvideOverlayTextViewModel(OverlaySettings settings)
        {
            var viewModelParameters = new ImageSettingViewModelParameter<StringImageSetting, string>(paramImageSettingsChangedHandler,
                Resources.OverlaySetting_OverlayText, settings.OverlayText, true);

            return imageSettingViewModelProvider.Provide(viewModelParameters);
        }

        /// <summary>
        /// Date and time formats differ only in the list, the label function and the third
        /// ToEnumImageSetting argument, which is false here and true for time.
        /// </summary>
        public EnumImageSettingViewModel ProvideDateFormatViewModel(OverlaySettings settings)
        {
            var viewModelParameters = new ImageSettingViewModelParameter<EnumImageSetting, string>(paramImageSettingsChangedHandler,
                Resources.OverlaySetting_DateFormat, settings.DateFormat.ToEnumImageSetting(PredefinedDateFormats, ToNiceDateFormatValue, false), true);

            return imageSettingViewModelProvider.Provide(viewModelParameters);
        }

        public EnumImageSettingViewModel ProvideTimeFormatViewModel(OverlaySettings settings)
        {
            var viewModelParameters = new ImageSettingViewModelParameter
                <EnumImageSetting, string>(paramImageSettingsChangedHandler, Resources.OverlaySetting_TimeFormat,
                settings.TimeFormat.ToEnumImageSetting(PredefinedTimeFormats, ToNiceTimeFormatValue, true), true);

            return imageSettingViewModelProvider.Provide(viewModelParameters);
        }

        /// <summary>
        /// A single toggle is backed by two parameters. ShowDateAndTimeImageSettings writes the
        /// chosen value to both the date and time settings.
        /// </summary>
        public BoolImageSettingViewModel ProvideShowDateAndTimeViewModel(OverlaySettings settings)
        {
            var viewModelParameters =
                new ImageSettingViewModelParameter<BoolImageSetting, bool?>(paramImageSettingsChangedHandler,
                    Resources.OverlaySetting_ShowDateAndTime,
                    new ShowDateAndTimeImageSettings(settings.ShowDate, settings.ShowTime), true);

            return imageSettingViewModelProvider.Provide(viewModelParameters);
        }

        /// <summary>
        /// %r becomes "12" and %T becomes "24", and the result fills the localized
        /// OverlayTimeFormat template. For example, "%T" is passed to FormatUI as "24".
        /// </summary>
        private static string ToNiceTimeFormatValue(string timeFormat)
        {
            return Resources.OverlayTimeFormat.FormatUI(timeFormat
                .Replace(TimeFormat12, "12")
                .Replace(TimeFormat24, "24"));
        }

        /// <summary>
        /// Each token is replaced in turn. For example, "%d.%m.%Y" becomes "DD.MM.YYYY".
        /// </summary>
        private static string ToNiceDateFormatValue(string dateFormat)
        {
            return dateFormat.Replace("%Y", "YYYY").Replace("%m", "MM").Replace("%d", "DD");
        }
    }
}

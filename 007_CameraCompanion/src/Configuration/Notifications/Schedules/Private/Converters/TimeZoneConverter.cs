/*
 * Turns a time zone identifier string into the label "UTC±hh:mm" for that zone's current offset.
 * If the identifier is unknown, it shows a localized fallback text instead. The offset is computed
 * from the clock each time the value is converted, so a zone that observes daylight saving shows a
 * different label depending on when it is converted.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CameraCompanion.Common.UI.Converters;
using NodaTime;
using NodaTime.TimeZones;
using Resources = CameraCompanion.Properties.Resources;

namespace CameraCompanion.Configuration.Notifications.Schedules.Private.Converters
{
    internal class TimeZoneConverter : OneWayValueConverter
    {
        #region Data Members
        #endregion

        #region Construction
        #endregion

        #region Properties
        #endregion

        #region Methods
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-string value fails the pattern and leaves the target unchanged.
            if (value is not string timezoneId)
            {
                return Binding.DoNothing;
            }

            DateTimeZone timeZone;
            try
            {
                // The NodaTime TZDB provider indexer throws DateTimeZoneNotFoundException for
                // identifiers it does not know. That exception is caught here, and any other
                // exception goes to the caller.
                timeZone = DateTimeZoneProviders.Tzdb[timezoneId];
            }
            catch (DateTimeZoneNotFoundException)
            {
                return Resources.Notifications_Schedule_TimeZone_Unknown;
            }

            var offset = timeZone.GetUtcOffset(SystemClock.Instance.GetCurrentInstant());
            var minutes = offset.Milliseconds / 60_000;
            // Hours and minutes are both taken from the total signed minutes. For example, -210
            // gives "-03" from -210 / 60 = -3. The minutes part is -210 % 60 = -30, which the
            // negative section "00" prints without a sign as "30", giving "UTC-03:30". For zero
            // minutes the result is "UTC+00:00".
            return $"UTC{minutes / 60:+00;-00;+00}:{minutes % 60:00;00;00}";
        }
        #endregion

        #region Events
        #endregion

        #region Event Handlers
        #endregion
    }
}

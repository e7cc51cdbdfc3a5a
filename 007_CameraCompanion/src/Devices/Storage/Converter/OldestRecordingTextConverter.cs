/*
 * Turns the timestamp of the oldest recording into a localized "how long ago" text. It picks the
 * largest unit among days, hours, minutes and seconds whose rounded count is at least 2. Anything
 * that is not a DateTime yields null, and a timestamp in the future yields the not-applicable
 * text.
 */
using System;
using System.Globalization;
using Telvonex.Core.Logging;
using CameraCompanion.Common.UI.Converters;
using CameraCompanion.Properties;

namespace CameraCompanion.Devices.Storage.Converter
{
    public class OldestRecordingTextConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not DateTime time)
            {
                return null;
            }
            // The value is measured against UtcNow, so it must already be a UTC time, because
            // DateTime subtraction ignores Kind.
            var timeElapsed = DateTime.UtcNow - time;
            if (timeElapsed < TimeSpan.Zero)
            {
                Log.Warn("Oldest recording is newer then now, now: {0}, oldest: {1}", DateTime.UtcNow, time);
                return Resources.OldestRecordingHelper_NotApplicable;
            }

            // Math.Round uses banker's rounding. For example, 1.6 days gives 2 and shows days,
            // while 1.4 days gives 1 and falls through to hours, showing 34.
            var days = Math.Round(timeElapsed.TotalDays);
            if (days >= 2)
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.OldestRecordingHelper_Days, days);
            }
            var hours = Math.Round(timeElapsed.TotalHours);
            if (hours >= 2)
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.OldestRecordingHelper_Hours, hours);
            }
            var minutes = Math.Round(timeElapsed.TotalMinutes);
            if (minutes >= 2)
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.OldestRecordingHelper_Minutes, minutes);
            }
            var seconds = Math.Round(timeElapsed.TotalSeconds);
            return string.Format(CultureInfo.CurrentCulture, Resources.OldestRecordingHelper_Seconds, seconds);
        }
    }
}

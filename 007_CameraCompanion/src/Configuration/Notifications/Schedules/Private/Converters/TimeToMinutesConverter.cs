/*
 * Converts a schedule Time to a count of minutes since midnight and back, so the time can be bound
 * to a numeric control. ConvertBack builds its Time from the whole-minute part of that number.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CameraCompanion.Devices.Schedules;

namespace CameraCompanion.Configuration.Notifications.Schedules.Private.Converters
{
    internal class TimeToMinutesConverter : IValueConverter
    {
        #region Data Members
        #endregion

        #region Construction
        #endregion

        #region Properties
        #endregion

        #region Methods
        /// <summary>
        /// Returns minutes as a double. For example, Time(7, 30) gives 7 * 60 + 30 = 450.0, and
        /// Time(24, 0) gives 1440.0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Time time)
            {
                return (time.Hour * 60.0) + time.Minute;
            }
            else
            {
                // Binding.DoNothing leaves the target value unchanged when the source is not a
                // Time, including null.
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double number)
            {
                // The cast truncates toward zero, so 450.9 becomes 450 and the fraction of a
                // minute is dropped.
                var iVal = (int)number;
                var m = iVal % 60;
                // Subtracting the remainder first gives the whole hours. For 450: m = 30, h = 420
                // / 60 = 7, so the result is Time(7, 30). For 1440 the result is Time(24, 0).
                var h = (iVal - m) / 60;
                return new Time(h, m);
            }
            else
            {
                return Binding.DoNothing;
            }
        }
        #endregion

        #region Events
        #endregion

        #region Event Handlers
        #endregion
    }
}

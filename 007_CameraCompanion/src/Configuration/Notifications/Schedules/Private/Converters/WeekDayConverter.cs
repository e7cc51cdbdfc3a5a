/*
 * Maps a DayOfWeek to its localized abbreviation taken from the application resources, for display
 * in a one-way binding. The text follows the resource culture, while the value being bound stays
 * the enum.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CameraCompanion.Common.UI.Converters;

namespace CameraCompanion.Configuration.Notifications.Schedules.Private.Converters
{
    internal class WeekDayConverter : OneWayValueConverter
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
            // The "as DayOfWeek?" conversion yields null for null or non-DayOfWeek input, and that
            // null reaches the discard arm. An undefined numeric value such as (DayOfWeek)9 also
            // reaches the discard arm, so every case that does not match returns
            // Binding.DoNothing.
            return (value as DayOfWeek?) switch
            {
                DayOfWeek.Monday => Properties.Resources.Weekday_MondayAbbreviation,
                DayOfWeek.Tuesday => Properties.Resources.Weekday_TuesdayAbbreviation,
                DayOfWeek.Wednesday => Properties.Resources.Weekday_WednesdayAbbreviation,
                DayOfWeek.Thursday => Properties.Resources.Weekday_ThursdayAbbreviation,
                DayOfWeek.Friday => Properties.Resources.Weekday_FridayAbbreviation,
                DayOfWeek.Saturday => Properties.Resources.Weekday_SaturdayAbbreviation,
                DayOfWeek.Sunday => Properties.Resources.Weekday_SundayAbbreviation,
                _ => Binding.DoNothing,
            };
        }
        #endregion

        #region Events
        #endregion

        #region Event Handlers
        #endregion
    }
}

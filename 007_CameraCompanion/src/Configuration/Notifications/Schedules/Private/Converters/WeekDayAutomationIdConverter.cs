/*
 * Produces a lowercase UI automation identifier for a day of the week, for example
 * "notifications_monday" for DayOfWeek.Monday. Any other value, including null, leaves the binding
 * target untouched.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CameraCompanion.Common.UI.Converters;
using static System.FormattableString;

namespace CameraCompanion.Configuration.Notifications.Schedules.Private.Converters
{
    internal class WeekDayAutomationIdConverter : OneWayValueConverter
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
            if (value is DayOfWeek weekDay)
            {
                // Invariant formatting and ToLowerInvariant keep the identifier the same in every
                // UI culture, because the enum name is always English.
                return Invariant($"notifications_{weekDay}").ToLowerInvariant();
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

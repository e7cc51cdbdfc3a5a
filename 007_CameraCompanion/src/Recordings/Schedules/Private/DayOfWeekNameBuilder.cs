/*
 * Maps a DayOfWeek to its localized short name from the resources; the schedule dialog uses these
 * to label its weekday toggles.
 */
using System;
using CameraCompanion.Properties;

namespace CameraCompanion.Recordings.Schedules.Private
{
    class DayOfWeekNameBuilder : IDayOfWeekNameBuilder
    {
        public string MakeWeekdayAbbreviation(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Friday:
                    return Resources.Weekday_FridayAbbreviation;
                case DayOfWeek.Monday:
                    return Resources.Weekday_MondayAbbreviation;
                case DayOfWeek.Saturday:
                    return Resources.Weekday_SaturdayAbbreviation;
                case DayOfWeek.Sunday:
                    return Resources.Weekday_SundayAbbreviation;
                case DayOfWeek.Thursday:
                    return Resources.Weekday_ThursdayAbbreviation;
                case DayOfWeek.Tuesday:
                    return Resources.Weekday_TuesdayAbbreviation;
                case DayOfWeek.Wednesday:
                    return Resources.Weekday_WednesdayAbbreviation;
            }

            // Every named DayOfWeek value returns above, so this is reached only for a cast
            // integer outside 0 to 6, such as (DayOfWeek)7.
            throw new InvalidOperationException("Unknown day");
        }
    }
}

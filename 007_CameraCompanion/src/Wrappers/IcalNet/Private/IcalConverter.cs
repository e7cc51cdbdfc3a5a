/*
 * Converts between time-of-day values: an Ical.Net CalDateTime is cut down to an hour-and-minute
 * Time, and a Time is placed on the current local date to give a DateTime.
 */
using Telvonex.Core.Contracts;
using System;
using Ical.Net.DataTypes;
using CameraCompanion.Devices.Schedules;

namespace CameraCompanion.Wrappers.IcalNet.Private
{
    internal static class IcalConverter
    {
        /// <summary>
        ///     Parses a <see cref="Time"/> into a <see cref="DateTime"/>.
        /// </summary>
        public static DateTime ParseTime(this Time time)
        {
            Parameter.RequiresNotNull(time, nameof(time));
            // The date comes from the local clock when the method is called, so the same Time
            // gives a different DateTime on each day, and seconds are always zero.
            var todayDate = DateTime.Now;
            int hourValue = time.Hour;
            // DateTime rejects hour 24, so 24:00 becomes midnight of the next date; called on the
            // 5th, it gives 00:00 on the 6th.
            if (time.Hour == 24)
            {
                todayDate = todayDate.AddDays(1);
                hourValue = 0;
            }

            return new DateTime(todayDate.Year, todayDate.Month, todayDate.Day, hourValue, time.Minute, 0);
        }

        /// <summary>
        ///     Parses a <see cref="CalDateTime"/> into a <see cref="Time"/>.
        /// </summary>
        public static Time ParseTime(this CalDateTime time)
        {
            Parameter.RequiresNotNull(time, nameof(time));
            // Seconds and the date are dropped.
            return new Time(time.Hour, time.Minute);
        }
    }
}

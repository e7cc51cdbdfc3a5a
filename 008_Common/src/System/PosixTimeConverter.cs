/*
 * Turns a TimeZoneInfo at a given moment into a POSIX TZ-style string: the Id, the negated base
 * offset, the Id again, and, when an adjustment rule spans that moment, the negated daylight
 * offset plus that rule's start and end transitions. HasCorrectId checks for the Id prefix,
 * ignoring case.
 */
using Telvonex.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Common.System
{
    class PosixTimeConverter : IPosixTimeConverter
    {
        const string Id = "ACC";

        /// <returns>
        /// The string "ACC-[utcOffset][ACC][dstOffset],[dstStart],[dstEnd]" where
        /// dstStart = M[1-12].[1-5].[0-6]/[12:00:00]
        /// dstEnd   = M[1-12].[1-5].[0-6]/[12:00:00]
        /// and leaves out the daylight savings parts if the timezone has no active daylight savings rule.
        /// </returns>
        public string CreatePosixString(TimeZoneInfo timeZoneInfo, DateTime time)
        {
            Parameter.RequiresNotNull(timeZoneInfo, nameof(timeZoneInfo));
            // UTC+1 with a last-Sunday March/October rule gives
            // ACC-01:00:00ACC-02:00:00,M3.5.0/02:00:00,M10.5.0/03:00:00; with no covering rule,
            // only ACC-01:00:00ACC remains.
            return Id + (-timeZoneInfo.BaseUtcOffset) + Id + GetDstOffset(timeZoneInfo, time) +
                   ConvertToPosixDstString(timeZoneInfo, time);
        }

        public bool HasCorrectId(string posixValue)
        {
            Parameter.RequiresNotNull(posixValue, nameof(posixValue));
            return posixValue.StartsWith(Id, StringComparison.OrdinalIgnoreCase);
        }

        private static IList<TimeZoneInfo.AdjustmentRule> GetActiveDstRules(TimeZoneInfo timeZoneInfo, DateTime dateTime)
        {
            // Both bounds are strict, so a time falling exactly on a rule's DateStart or DateEnd
            // counts as outside that rule.
            return
                timeZoneInfo.GetAdjustmentRules()
                    .Where(rule => dateTime > rule.DateStart && dateTime < rule.DateEnd)
                    .ToList();
        }

        private static string GetDstOffset(TimeZoneInfo timeZoneInfo, DateTime time)
        {
            var activeDstRules = GetActiveDstRules(timeZoneInfo, time);
            if (activeDstRules.Any())
            {
                var adjustmentRule = activeDstRules.First();
                // A base of 01:00 plus a 01:00 delta gives 02:00, which is negated and printed by
                // TimeSpan as -02:00:00.
                return (-(timeZoneInfo.BaseUtcOffset + adjustmentRule.DaylightDelta)).ToString();
            }
            return string.Empty;
        }

        private static string ConvertToPosixDstString(TimeZoneInfo settings, DateTime time)
        {
            var dstValue = string.Empty;
            var activeDstRules = GetActiveDstRules(settings, time);
            if (activeDstRules.Any())
            {
                var adjustmentRule = activeDstRules.First();
                dstValue = ",";
                dstValue += ConvertToTzFormat(adjustmentRule.DaylightTransitionStart, time);
                dstValue += ",";
                dstValue += ConvertToTzFormat(adjustmentRule.DaylightTransitionEnd, time);
            }
            return dstValue;
        }

        private static string ConvertToTzFormat(TimeZoneInfo.TransitionTime transition, DateTime time)
        {
            // Fixed dates become a zero-based day of the time's year, so March 1 is 59 in 2023 but
            // 60 in 2024; a February 29 rule in a non-leap year makes the DateTime constructor
            // throw.
            if (transition.IsFixedDateRule)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}/{1}",
                    new DateTime(time.Year, transition.Month, transition.Day).DayOfYear - 1,
                    transition.TimeOfDay.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
            }
            // Week 5 means the last such weekday of the month, and the DayOfWeek cast gives 0 for
            // Sunday through 6 for Saturday.
            return string.Format(CultureInfo.InvariantCulture, "M{0}.{1}.{2}/{3}", transition.Month,
                transition.Week, (int)transition.DayOfWeek,
                transition.TimeOfDay.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
        }
    }
}

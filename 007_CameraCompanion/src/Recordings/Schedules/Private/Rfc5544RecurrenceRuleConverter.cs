/*
 * Writes and reads the RRULE part of a weekly recurrence. Building emits FREQ=WEEKLY followed by a
 * BYDAY list when days exist. Parsing first captures everything after "freq=" with the shared
 * regexes. It then reads the recurrence type, BYDAY and INTERVAL from that tail. Any type other
 * than WEEKLY, or any interval other than 1, ends in an Rfc5545ParseException. An unknown type or
 * weekday code throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CameraCompanion.Recordings.Schedules.Private
{
    internal class Rfc5544RecurrenceRuleConverter : IRfc5544RecurrenceRuleConverter
    {
        public string BuildString(VeventWeeklyRecurrence vevent)
        {
            // Monday and Friday give "FREQ=WEEKLY;BYDAY=MO,FR"; an empty day list gives just
            // "FREQ=WEEKLY".
            var sb = new StringBuilder();
            sb.Append("FREQ=");
            sb.Append("WEEKLY");
            if (vevent.Days.Any())
            {
                sb.Append(";");
                sb.Append(BuildWeekdaysString(vevent.Days));
            }

            return sb.ToString();
        }

        public VeventWeeklyRecurrence Parse(string rfc5545RecurrenceRule)
        {
            // The freq capture runs from "freq=" to the next '$' or the end of input, so it holds
            // every parameter after FREQ, such as "WEEKLY;BYDAY=MO;INTERVAL=1". BYDAY and INTERVAL
            // are only found when they follow FREQ, and matching ignores case.
            var recurrenceRuleMatch = Rfc5544Regex.GetFrequencyExpression.Match(rfc5545RecurrenceRule);
            // Success is checked first so that Result is only read from a successful match.
            if (!recurrenceRuleMatch.Success || string.IsNullOrWhiteSpace(recurrenceRuleMatch.Result("${freq}")))
            {
                throw new Rfc5545ParseException(string.Format(CultureInfo.InvariantCulture, "The FREQ parameter in {0} is not found or not set, this parameter is required.", rfc5545RecurrenceRule), null);
            }

            var freqValue = recurrenceRuleMatch.Result("${freq}");
            List<DayOfWeek> byDay;
            // The type regex is not anchored, so the first recurrence keyword found anywhere in
            // the tail decides the type.
            var recurrenceType = ParseRecurrenceType(freqValue);
            if (recurrenceType == VeventRecurrenceType.Weekly)
            {
                // Gives an empty list when BYDAY is absent, so a rule with no days parses
                // successfully.
                byDay = ParseByday(freqValue);
            }
            else
            {
                throw new Rfc5545ParseException(string.Format(CultureInfo.InvariantCulture, "This implementation do not support other recurrence type than WEEKLY. {0}.", rfc5545RecurrenceRule), null);
            }

            // Missing INTERVAL counts as 1, so only an explicit value other than 1 is refused.
            var interval = ParseInterval(freqValue);
            if (interval != 1)
            {
                throw new Rfc5545ParseException(string.Format(CultureInfo.InvariantCulture, "This implementation do not support other interval than 1. {0}.", rfc5545RecurrenceRule), null);
            }

            // The returned recurrence wraps the parsed list read-only, in the order and with the
            // duplicates given in the text.
            return new VeventWeeklyRecurrence(byDay.AsReadOnly());
        }

        private static string BuildWeekdaysString(ReadOnlyCollection<DayOfWeek> weekdays)
        {
            var sb = new StringBuilder();
            sb.Append("BYDAY=");
            // The comma is written only between entries, so "MO,WE" has no trailing separator;
            // order and duplicates follow the input collection.
            for (var index = 0; index < weekdays.Count; index++)
            {
                sb.Append(BuildWeekdayString(weekdays[index]));
                if (index < (weekdays.Count - 1))
                {
                    sb.Append(",");
                }
            }

            return sb.ToString();
        }

        private static string BuildWeekdayString(DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    return "MO";
                case DayOfWeek.Tuesday:
                    return "TU";
                case DayOfWeek.Wednesday:
                    return "WE";
                case DayOfWeek.Thursday:
                    return "TH";
                case DayOfWeek.Friday:
                    return "FR";
                case DayOfWeek.Saturday:
                    return "SA";
                case DayOfWeek.Sunday:
                    return "SU";
                // Reached only for values outside the seven named days, such as an integer cast to
                // DayOfWeek.
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unknown weekday {0}", dayOfWeek));
            }
        }

        private static int ParseInterval(string freqValue)
        {
            var interval = 1;
            var intervalMatch = Rfc5544Regex.GetIntervalExpression.Match(freqValue);
            if (intervalMatch.Success)
            {
                var intervalString = intervalMatch.Result("${interval}");
                if (!string.IsNullOrEmpty(intervalString))
                {
                    try
                    {
                        // Non-numeric text is wrapped as an Rfc5545ParseException; a number too
                        // large for int escapes as int.Parse's OverflowException.
                        interval = int.Parse(intervalString, CultureInfo.InvariantCulture);
                    }
                    catch (FormatException parseException)
                    {
                        throw new Rfc5545ParseException(string.Format(CultureInfo.InvariantCulture, "Unable to parse the INTERVAL parameter in RRULE:FREQ={0}.", freqValue), parseException);
                    }

                    // Zero or a negative value is refused, so "INTERVAL=0" throws.
                    if (interval < 1)
                    {
                        throw new Rfc5545ParseException(string.Format(CultureInfo.InvariantCulture, "The value of interval must me larger than 1, RRULE:FREQ={0}.", freqValue), null);
                    }
                }
            }

            return interval;
        }

        private static List<DayOfWeek> ParseByday(string freqValue)
        {
            var byDayList = new List<DayOfWeek>();

            // The BYDAY value ends at the first ';', '|' or '$', so "BYDAY=;" does not match and
            // yields no days, while a whitespace-only value such as "BYDAY= " throws.
            var byDayMatch = Rfc5544Regex.GetBydayExpression.Match(freqValue);
            if (byDayMatch.Success)
            {
                var weekdayParameter = byDayMatch.Result("${byday}");
                if (!string.IsNullOrWhiteSpace(weekdayParameter))
                {
                    var weekdays = ParseCommaDelimitedList(weekdayParameter);
                    foreach (var weekday in weekdays)
                    {
                        byDayList.Add(ParseDayOfWeek(weekday));
                    }
                }
                else
                {
                    throw new Rfc5545ParseException(string.Format(CultureInfo.InvariantCulture, "Unable to parse the BYDAY parameter in RRULE:FREQ={0}.", freqValue), null);
                }
            }

            return byDayList;
        }

        private static DayOfWeek ParseDayOfWeek(string weekday)
        {
            // Codes compare ignoring case but not spaces, so " TU" from "MO, TU" reaches the final
            // throw.
            if (weekday.Equals("SU", StringComparison.OrdinalIgnoreCase))
            {
                return DayOfWeek.Sunday;
            }

            if (weekday.Equals("MO", StringComparison.OrdinalIgnoreCase))
            {
                return DayOfWeek.Monday;
            }

            if (weekday.Equals("TU", StringComparison.OrdinalIgnoreCase))
            {
                return DayOfWeek.Tuesday;
            }

            if (weekday.Equals("WE", StringComparison.OrdinalIgnoreCase))
            {
                return DayOfWeek.Wednesday;
            }

            if (weekday.Equals("TH", StringComparison.OrdinalIgnoreCase))
            {
                return DayOfWeek.Thursday;
            }

            if (weekday.Equals("FR", StringComparison.OrdinalIgnoreCase))
            {
                return DayOfWeek.Friday;
            }

            if (weekday.Equals("SA", StringComparison.OrdinalIgnoreCase))
            {
                return DayOfWeek.Saturday;
            }

            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                "Unexpected weekday: {0}", weekday));
        }

        private static IList<string> ParseCommaDelimitedList(string paramList)
        {
            // Each match is a maximal run without ',', '|' or '$', so empty entries vanish:
            // "MO,,FR" yields MO and FR.
            IList<string> commaParameters = new List<string>();
            var match = Rfc5544Regex.GetCommaDelimitedParameterExpression.Match(paramList);
            while (match.Success)
            {
                var commaParameter = match.Result("${commaparam}");
                commaParameters.Add(commaParameter);
                match = match.NextMatch();
            }

            return commaParameters;
        }

        private static VeventRecurrenceType ParseRecurrenceType(string freqValue)
        {
            // Parse only continues for WEEKLY, but every keyword the regex accepts maps to a type
            // here so that Parse can name the unsupported one.
            var recurrenceRuleTypeMatch = Rfc5544Regex.GetRecurrenceTypeExpression.Match(freqValue);
            if (recurrenceRuleTypeMatch.Success)
            {
                var recurrenceRuleType = recurrenceRuleTypeMatch.Result("${type}");
                if (recurrenceRuleType.Equals("YEARLY", StringComparison.OrdinalIgnoreCase))
                {
                    return VeventRecurrenceType.Yearly;
                }

                if (recurrenceRuleType.Equals("MONTHLY", StringComparison.OrdinalIgnoreCase))
                {
                    return VeventRecurrenceType.Monthly;
                }

                if (recurrenceRuleType.Equals("WEEKLY", StringComparison.OrdinalIgnoreCase))
                {
                    return VeventRecurrenceType.Weekly;
                }

                if (recurrenceRuleType.Equals("DAILY", StringComparison.OrdinalIgnoreCase))
                {
                    return VeventRecurrenceType.Daily;
                }

                if (recurrenceRuleType.Equals("HOURLY", StringComparison.OrdinalIgnoreCase))
                {
                    return VeventRecurrenceType.Hourly;
                }

                if (recurrenceRuleType.Equals("MINUTELY", StringComparison.OrdinalIgnoreCase))
                {
                    return VeventRecurrenceType.Minutely;
                }

                if (recurrenceRuleType.Equals("Secondly", StringComparison.OrdinalIgnoreCase))
                {
                    return VeventRecurrenceType.Secondly;
                }

                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unexpected recurrence type: {0}", recurrenceRuleType));
            }

            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unable to parse the recurrence type of RRULE:{0}.", freqValue));
        }
    }
}

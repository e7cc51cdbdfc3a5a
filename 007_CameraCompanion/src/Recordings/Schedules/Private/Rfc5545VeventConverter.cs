/*
 * Writes and reads event text made of DTSTART, DTEND and RRULE lines. The date-times and the
 * weekly rule are delegated to the two injected converters. Parse finds each part with its own
 * regular expression and requires all three. TryParse turns that exception type into a null
 * result.
 */
using System;
using System.Globalization;
using System.Text;
using Telvonex.Core.Logging;

namespace CameraCompanion.Recordings.Schedules.Private
{
    class Rfc5545VeventConverter : IRfc5545VeventConverter
    {
        public Rfc5545VeventConverter(IRfc5545DateTimeConverter dateTimeConverter,
                                      IRfc5544RecurrenceRuleConverter recurrenceRuleConverter)
        {
            this.dateTimeConverter = dateTimeConverter;
            this.recurrenceRuleConverter = recurrenceRuleConverter;
        }

        public string BuildString(Vevent vevent)
        {
            var stringBuilder = new StringBuilder();
            // The output is the three lines "DTSTART:…", "DTEND:…" and "RRULE:…" separated by bare
            // "\n", with no newline at the end.
            stringBuilder.Append("DTSTART:");
            stringBuilder.Append(dateTimeConverter.BuildString(vevent.StartTime));
            stringBuilder.Append("\n");
            stringBuilder.Append("DTEND:");
            stringBuilder.Append(dateTimeConverter.BuildString(vevent.EndTime));
            stringBuilder.Append("\n");
            stringBuilder.Append("RRULE:");
            stringBuilder.Append(recurrenceRuleConverter.BuildString(vevent.Recurrence));
            return stringBuilder.ToString();
        }

        public Vevent Parse(string vevent)
        {
            DateTime? dtstart = null;
            DateTime? dtend = null;
            VeventWeeklyRecurrence rrule = null;

            // Each named group's text is passed to the matching converter only when its expression
            // matches; a part that does not match leaves its variable null.
            var matchStartTime = Rfc5544Regex.GetDtstartExpression.Match(vevent);
            if (matchStartTime.Success)
            {
                dtstart = dateTimeConverter.Parse(matchStartTime.Result("${dtstart}"));
            }

            var matchEndTime = Rfc5544Regex.GetDtendExpression.Match(vevent);
            if (matchEndTime.Success)
            {
                dtend = dateTimeConverter.Parse(matchEndTime.Result("${dtend}"));
            }

            var matchRruleExpression = Rfc5544Regex.GetRruleExpression.Match(vevent);
            if (matchRruleExpression.Success)
            {
                rrule = recurrenceRuleConverter.Parse(matchRruleExpression.Result("${rrule}"));
            }

            // If any one of the three parts is missing, the whole input is rejected and included
            // in the message.
            if (dtstart == null || dtend == null || rrule == null)
            {
                throw new Rfc5545ParseException(string.Format(CultureInfo.InvariantCulture,
                                                               "Unable to read the DTSTART, DTEND and RRULE parameters from {0}",
                                                               vevent));
            }

            return new Vevent(dtstart.Value, dtend.Value, rrule);
        }

        /// <summary>
        /// Returns null instead of throwing when the text cannot be read. Only
        /// Rfc5545ParseException is caught, so other exception types still pass through.
        /// </summary>
        public Vevent TryParse(string rfc5545Vevent)
        {
            Vevent vEvent = null;
            try
            {
                vEvent = Parse(rfc5545Vevent);
            }
            catch (Rfc5545ParseException exception)
            {
                Log.Warn("Failed to parse {0} string: {1}", rfc5545Vevent, exception);
            }

            return vEvent;
        }

        private readonly IRfc5545DateTimeConverter dateTimeConverter;
        private readonly IRfc5544RecurrenceRuleConverter recurrenceRuleConverter;
    }
}

/*
 * Converts between DateTime and the compact date-time text form yyyyMMddTHHmmss. The invariant
 * culture is used in both directions, so the result does not depend on the user's locale. Parse
 * accepts only that single exact pattern and reports every failure as Rfc5545ParseException.
 */
using System;
using System.Globalization;

namespace CameraCompanion.Recordings.Schedules.Private
{
    class Rfc5545DateTimeConverter : IRfc5545DateTimeConverter
    {
        private const string Rfc5545DateTimeFormat = "yyyyMMdd'T'HHmmss";

        /// <summary>
        /// The one-element pattern array is built on first read, replacing the empty static array,
        /// and is reused on every later call.
        /// </summary>
        private static string[] Rfc5545DateTimePatterns
        {
            get
            {
                if (formats.Length == 0)
                {
                    formats = new[]
                              {
                                  Rfc5545DateTimeFormat
                              };
                }

                return formats;
            }
        }

        public string BuildString(DateTime dateTime)
        {
            // The format has no offset or zone specifier, so the DateTime's Kind is not written
            // out.
            return dateTime.ToString(Rfc5545DateTimeFormat, DateTimeFormatInfo.InvariantInfo);
        }

        public DateTime Parse(string rfc5545DateTime)
        {
            DateTime parsedDateTime;
            // Null or empty input throws instead of returning a default value.
            if (!string.IsNullOrEmpty(rfc5545DateTime))
            {
                try
                {
                    parsedDateTime
                        = DateTime.ParseExact(rfc5545DateTime,
                                              Rfc5545DateTimePatterns,
                                              DateTimeFormatInfo.InvariantInfo,
                                              DateTimeStyles.None);
                }
                catch (FormatException exception)
                {
                    // A FormatException, for example from text missing its seconds, is rethrown as
                    // the converter's own exception type with the input text in the message.
                    throw new Rfc5545ParseException(string.Format(CultureInfo.InvariantCulture,
                                                                   "Failed to parse the string {0}.",
                                                                   rfc5545DateTime),
                                                     exception);
                }
            }
            else
            {
                throw new Rfc5545ParseException("Cannot parse a string that is null or empty.");
            }

            return parsedDateTime;
        }

        /// <summary>
        /// Starts empty as the cue for Rfc5545DateTimePatterns to fill it.
        /// </summary>
        private static string[] formats = { };
    }
}

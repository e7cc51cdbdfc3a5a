/*
 * Validation rule for go-to-time input: text passes only if it parses in the current culture
 * against one of twelve time-of-day formats.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.Recordings.Timeline.Private.GoToTime.Private
{
    internal class GoToTimeValidationRule : IValidationRule
    {
        private readonly List<string> supportedFormats;
        private readonly DateTime dateTime;

        public GoToTimeValidationRule()
        {
            // The formats cover 12- and 24-hour clocks, with or without seconds, with the AM/PM
            // designator either after or before the time.
            supportedFormats = new List<string>{
                "h:mm tt", "hh:mm tt", "H:mm", "HH:mm",
                "h:mm:ss tt", "hh:mm:ss tt", "H:mm:ss", "HH:mm:ss",
                "tt h:mm:ss", "tt hh:mm:ss", "tt h:mm", "tt hh:mm"
            };
            // A fixed sample time whose culture-specific short and long forms show the user valid
            // examples in ErrorMessage.
            dateTime = new DateTime(2011, 5, 16, 6, 24, 15);
        }

        public IEnumerable<string> SupportedFormats
        {
            get { return supportedFormats; }
        }

        public string ErrorMessage
        {
            get
            {
                string longTime = dateTime.ToLongTimeString();
                string shortTime = dateTime.ToShortTimeString();
                return string.Format(CultureInfo.CurrentCulture, Resources.JumpToTimeValidationError, shortTime, longTime);
            }
        }

        public bool Validate(object value)
        {
            DateTime result;
            // A null string fails the parse; a non-string value would throw at the cast.
            return DateTime.TryParseExact((string)value, supportedFormats.ToArray(), CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out result);
        }
    }
}

/*
 * Validation rule that accepts time text only when it exactly matches one of six 12- or 24-hour
 * patterns, with the AM/PM designator allowed before or after the time. Parsing uses the current
 * culture's designators and time separator.
 */
using System;
using System.Globalization;
using Telvonex.UI.Mvvm.Validation;

namespace CameraCompanion.Recordings.Schedules.Private
{
    class DateTimeValidator : IValidationRule
    {
        public string ErrorMessage { get; private set; }

        public bool Validate(object value)
        {
            var dateTimeStr = value as string;
            var dateTimeFormats = new[]
                                  {
                                      "h:mm tt",
                                      "hh:mm tt",
                                      "H:mm",
                                      "HH:mm",
                                      "tt h:mm",
                                      "tt hh:mm"
                                  };

            // Null, empty or non-string values fail. Under an English culture "17:30" and "5:30
            // PM" pass, while "17h30" fails. The parsed value itself is discarded.
            if (!string.IsNullOrEmpty(dateTimeStr)
                && DateTime.TryParseExact(dateTimeStr,
                                          dateTimeFormats,
                                          CultureInfo.CurrentCulture,
                                          DateTimeStyles.NoCurrentDateDefault,
                                          out _))
            {
                return true;
            }

            // ErrorMessage is set only when validation fails and is never cleared on success, so
            // it keeps the last failure's text.
            ErrorMessage = Properties.Resources.AddSchedule_InvalidTimeFormat;

            return false;
        }
    }
}

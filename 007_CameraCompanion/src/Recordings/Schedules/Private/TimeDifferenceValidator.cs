/*
 * Checks a time difference by calling the supplied function on every validation and ignoring the
 * value passed in, so the result always reflects what the function returns at that moment.
 */
namespace CameraCompanion.Recordings.Schedules.Private
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm.Validation;
    using CameraCompanion.Properties;

    internal class TimeDifferenceValidator : IValidationRule
    {
        private readonly Func<TimeSpan> timeDifference;

        public TimeDifferenceValidator(Func<TimeSpan> timeDifference)
        {
            timeDifference.RequiresNotNull();
            this.timeDifference = timeDifference;
        }

        public string ErrorMessage { get; private set; }

        public bool Validate(object value)
        {
            // A zero or negative difference fails, so equal times (0 ticks) are rejected.
            // ErrorMessage stays null until the first failure and keeps its text after later
            // passes.
            if (this.timeDifference().Ticks <= 0)
            {
                ErrorMessage = Resources.AddSchedule_StartTimeMustOccurBeforeEndTime;
                return false;
            }

            return true;
        }
    }
}

/*
 * Accepts only a string with at least one non-whitespace character; null, non-string values and
 * blank text all fail with the empty-name message.
 */
namespace CameraCompanion.Recordings.Schedules.Private
{
    using Telvonex.UI.Mvvm.Validation;
    using CameraCompanion.Properties;

    internal class ScheduleNameValidator : IValidationRule
    {
        public string ErrorMessage => Resources.AddSchedule_EmptyName;

        public bool Validate(object value)
        {
            return !string.IsNullOrWhiteSpace(value as string);
        }
    }
}

/*
 * Accepts a value only when it is a string containing at least one non-whitespace character, and
 * exposes a resource text as the failure message.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    [SuppressMessage(
        "Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Justification = "This is existing code")]
    internal class FeedbackValidator : IValidationRule
    {
        public string ErrorMessage => Resources.FeedbackValidator_ErrorMessage;

        public bool Validate(object value)
        {
            // The as-cast yields null for a non-string, so an integer, null, "" and "   " all
            // fail.
            return !(string.IsNullOrWhiteSpace(value as string));
        }
    }
}

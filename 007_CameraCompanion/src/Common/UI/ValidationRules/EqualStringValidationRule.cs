/*
 * Passes when the value exactly matches, by ordinal comparison, the string the provider returns at
 * validation time. The check therefore follows later changes to the compared field.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;

namespace CameraCompanion.Common.UI.ValidationRules
{
    using System;

    internal class EqualStringValidationRule : IValidationRule
    {
        private readonly Func<string> stringToCompareProvider;

        public EqualStringValidationRule(Func<string> stringToCompareProvider, string errorMessage)
        {
            Parameter.RequiresNotNull(stringToCompareProvider);

            this.stringToCompareProvider = stringToCompareProvider;
            this.ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            // Comparison is case-sensitive. A value that is not a string makes the cast throw, and
            // null against null counts as equal.
            return string.Equals((string)value, this.stringToCompareProvider.Invoke(), StringComparison.Ordinal);
        }
    }
}

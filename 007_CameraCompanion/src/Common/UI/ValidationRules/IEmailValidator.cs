using Telvonex.UI.Mvvm.Validation;

namespace CameraCompanion.Common.UI.ValidationRules
{
    /// <summary>
    /// Implemented by EmailAddressValidator; view models register it as a validation rule.
    /// </summary>
    internal interface IEmailValidator : IValidationRule
    {
    }
}

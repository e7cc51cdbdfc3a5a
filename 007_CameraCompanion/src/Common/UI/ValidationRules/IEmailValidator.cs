namespace CameraCompanion.Common.UI.ValidationRules
{
    /// <summary>
    /// Implemented by EmailAddressValidator.
    /// </summary>
    internal interface IEmailValidator
    {
        bool Validate(object value);
    }
}

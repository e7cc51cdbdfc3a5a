/*
 * Rejects organization text that is empty or only whitespace, but accepts null so a field never
 * typed into shows no error.
 */
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.Sites.CreateSite.Private
{
    internal class SiteOrganizationValidationRule : IValidationRule
    {
        public string ErrorMessage => Resources.CreateSite_EmptySiteOrganisation;

        public bool Validate(object value)
        {
            var text = value as string;

            return text == null || !string.IsNullOrWhiteSpace(text);
        }
    }
}

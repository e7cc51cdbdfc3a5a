/*
 * Validation rule for a boolean option. It passes when the option itself is true or when the
 * supplied check reports that another option is selected. It fails with a resource message only
 * when neither holds.
 */
using System;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog
{
    internal class SelectedValueValidator : IValidationRule
    {
        private readonly Func<bool> isOtherOptionSelected;

        public SelectedValueValidator(Func<bool> isOtherOptionSelected)
        {
            this.isOtherOptionSelected = isOtherOptionSelected;
        }

        public string ErrorMessage { get; private set; }

        public bool Validate(object value)
        {
            // value must be a boxed bool, because null or any other type throws on this cast.
            if ((bool)value)
            {
                return true;
            }
            else if(!isOtherOptionSelected())
            {
                ErrorMessage = Resources.SelectedValueValidator_ErrorMessage;
                return false;
            }

            return true;
        }
    }
}

/*
 * A validation rule for a confirmation field. It fails only when the password from the delegate is
 * non-blank and differs from the value being checked.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.Sites.Access.User.Private
{
    internal class EqualPasswordValidationRule : IValidationRule
    {
        private readonly Func<string?> enteredPassword;

        public EqualPasswordValidationRule(Func<string?> enteredPassword)
        {
            Parameter.RequiresNotNull(enteredPassword);
            this.enteredPassword = enteredPassword;
        }
            
        public string ErrorMessage { get; private set; } = null!;

        public bool Validate(object? value)
        {
            var passwordStr = value as string;
            // If the entered password is null or blank, every value passes; for example, entered
            // "" with confirmation "abc" returns true. The delegate is called twice per check.
            if (!string.IsNullOrWhiteSpace(enteredPassword()) && enteredPassword() != passwordStr)
            {
                ErrorMessage = Resources.PasswordsDoNoMatch;
                return false;
            }

            return true;
        }
    }
}

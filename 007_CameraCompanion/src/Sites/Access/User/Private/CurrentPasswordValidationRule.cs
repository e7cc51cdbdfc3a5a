/*
 * A validation rule that accepts a value only when it is a non-blank string equal to the password
 * returned by the supplied delegate.
 */
using System;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.Sites.Access.User.Private
{
    internal class CurrentPasswordValidationRule : IValidationRule
    {
        private readonly Func<string?> currentPassword;

        public CurrentPasswordValidationRule(Func<string?> currentPassword)
        {
            this.currentPassword = currentPassword;
        }

        public string ErrorMessage { get; private set; } = null!;

        public bool Validate(object? value)
        {
            var passwordStr = value as string;
            // The delegate is called on every validation, so it always compares against the latest
            // password. A value that is not a string becomes null and fails. ErrorMessage is set
            // only on failure, so it keeps its last text after a later success.
            if (string.IsNullOrWhiteSpace(passwordStr) || passwordStr != currentPassword())
            {
                ErrorMessage = Resources.PasswordValidationRule_Incorrect;
                return false;
            }

            return true;
        }
    }
}

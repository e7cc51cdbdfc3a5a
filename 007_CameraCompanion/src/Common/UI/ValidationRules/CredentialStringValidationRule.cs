/*
 * Checks a credential string. A missing or empty value fails with the message given to the
 * constructor. A string with any character outside printable ASCII fails with a character-set
 * message. ErrorMessage is set only on failure, so after a later success it still holds the last
 * failure message.
 */
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.Common.UI.ValidationRules
{
    internal class CredentialStringValidationRule : IValidationRule
    {
        /// <summary>
        /// The inclusive range 32 (space) to 126 (tilde) is printable ASCII. Tabs, newlines and
        /// non-ASCII letters fail it.
        /// </summary>
        private const int MaxAscii = 126;
        private const int MinAscii = 32;

        private readonly string emptyPasswordMessage;

        public CredentialStringValidationRule(string emptyPasswordMessage)
        {
            this.emptyPasswordMessage = emptyPasswordMessage;
        }

        public string ErrorMessage { get; protected set; }

        public bool Validate(object value)
        {
            return this.InternalValidate(value);
        }

        protected virtual bool InternalValidate(object value)
        {
            // A string of only spaces gets past this check and also passes the ASCII check,
            // because space is in range.
            if (!(value is string stringValue) || string.IsNullOrEmpty(stringValue))
            {
                this.ErrorMessage = this.emptyPasswordMessage;
                return false;
            }

            if (IsValidAscii(stringValue))
            {
                return true;
            }

            this.ErrorMessage = Resources.PasswordValidCharacters_ErrorMessage;
            return false;
        }

        private static bool IsValidAscii(string input)
        {
            return input.All(c => c >= MinAscii && c <= MaxAscii);
        }
    }
}

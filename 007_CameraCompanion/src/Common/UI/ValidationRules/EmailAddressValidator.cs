using System;
using System.Globalization;
using System.Net.Mail;
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Properties;

namespace CameraCompanion.Common.UI.ValidationRules
{
    internal class EmailAddressValidator : ValidationRule, IEmailValidator
    {
        /// <summary>
        /// 200 characters pass, and 201 fail before any parsing.
        /// </summary>
        private const int MaxEmailLength = 200;

        /// <summary>
        /// Same check as the WPF rule, for callers that use IEmailValidator.
        /// </summary>
        public bool Validate(object value)
        {
            return ValidateEmailAddress(value);
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Every kind of failure maps to the same message.
            if (!ValidateEmailAddress(value))
            {
                // do not provide other validation limits such as invalid input
                // to reduce unneccesary information for a potential attacker
                return new ValidationResult(false, ErrorMessage);
            }

            return new ValidationResult(true, null);
        }

        private static bool ValidateEmailAddress(object value)
        {
            try
            {
                string? s = value as string;

                if (string.IsNullOrWhiteSpace(s))
                {
                    return false;
                }

                // the address should follow RFC5321/RFC5322, the absolute max allowed length should be 256 characters,
                // however we also need some extra space to protect us from attackers thus we limit it to 200 characters.
                if (s!.Length > MaxEmailLength)
                {
                    return false;
                }

                // MailAddress throws on malformed input, and the catch below turns that into
                // false.
                var addr = new MailAddress(s);

                return addr.Address == s;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                return false;
            }
        }

        public string ErrorMessage { get; } = Resources.EmailAddressValidationErrorMessage;
    }
}

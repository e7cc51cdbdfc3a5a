using System;
using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Passwords;
using CameraCompanion.Properties;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a value converter for converting password strength values to password message.</summary>
    internal class PasswordStrengthToMessageConverter : OneWayMultiValueConverter
    {
        /// <summary>
        /// Converts an array of target values to a password message, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="values">The target values.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[1] is the value of IsPasswordUsed property
            bool passwordUsed = false;

            // A null or empty array gives an empty message. This check must come before values[0]
            // is read.
            if (values == null || values.Length == 0)
            {
                return string.Empty;
            }

            // values[0] is the value of PasswordStrength property
            var passwordStrength = values[0] is PasswordStrength ? (PasswordStrength)values[0] : PasswordStrength.None;

            // The second value is optional. When it is missing or not a bool, the password counts
            // as not used.
            if (values.Length > 1)
            {
                var obj = values[1];
                if (obj is bool b)
                {
                    passwordUsed = b;
                }
            }

            var passwordWasUsed = passwordUsed;

            // For every strength except None, the message depends on whether the password was used
            // before.
            switch (passwordStrength)
            {
                case PasswordStrength.None:
                    return Resources.PasswordStrengthMessage_No_Password;

                case PasswordStrength.Weak:
                    return passwordWasUsed ? Resources.PasswordStrengthMessage_WeakAndUsed : Resources.PasswordStrengthMessage_Weak;

                case PasswordStrength.Fair:
                    return passwordWasUsed ? Resources.PasswordStrengthMessage_FairButUsed : Resources.PasswordStrengthMessage_Fair;

                case PasswordStrength.Good:
                    return passwordWasUsed ? Resources.PasswordStrengthMessage_GoodButUsed : Resources.PasswordStrengthMessage_Good;

                case PasswordStrength.Strong:
                    return passwordWasUsed ? Resources.PasswordStrengthMessage_StrongButUsed : Resources.PasswordStrengthMessage_Strong;

                // An unknown strength is reported through Asserter, and an empty string is still
                // returned.
                default:
                    Asserter.Fail("Unknown password strength.");
                    return string.Empty;
            }
        }
    }
}

using System.Linq;
using System.Windows;
using System.Windows.Input;
using CameraCompanion.SetupWizard.SecureDevices.Private;
using Telvonex.UI.Controls.Passwords;

namespace CameraCompanion.SetupWizard.SecureDevices
{
    /// <summary>
    /// Interaction logic for PasswordView.xaml
    /// </summary>
    public partial class PasswordView
    {
        public PasswordView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focus goes to the first password box on load so the user can type without clicking.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(PasswordBox);
        }

        /// <summary>
        /// A password box's text can't be bound, so each change is handed to the view model here,
        /// with the strength the meter shows for it.
        /// </summary>
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is PasswordViewModel viewModel)
            {
                viewModel.Password = PasswordBox.Password;
                viewModel.PasswordStrength = RateStrength(PasswordBox.Password);
            }
        }

        private void ConfirmPasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is PasswordViewModel viewModel)
            {
                viewModel.ConfirmPassword = ConfirmPasswordBox.Password;
            }
        }

        /// <summary>
        /// Empty is None; shorter than 8 characters is Weak; otherwise one step up for each kind of
        /// character used (lower case, upper case, digits, others) beyond the first, and one for 12
        /// characters or more, up to Strong.
        /// </summary>
        private static PasswordStrength RateStrength(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return PasswordStrength.None;
            }

            if (password.Length < 8)
            {
                return PasswordStrength.Weak;
            }

            int kinds = new[]
            {
                password.Any(char.IsLower),
                password.Any(char.IsUpper),
                password.Any(char.IsDigit),
                password.Any(c => !char.IsLetterOrDigit(c))
            }.Count(k => k);
            int steps = kinds - 1 + (password.Length >= 12 ? 1 : 0);
            return (PasswordStrength)System.Math.Min((int)PasswordStrength.Weak + steps, (int)PasswordStrength.Strong);
        }
    }
}

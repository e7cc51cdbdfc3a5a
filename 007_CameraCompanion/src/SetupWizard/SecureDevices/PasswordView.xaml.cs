using System.Windows;
using System.Windows.Input;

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
    }
}

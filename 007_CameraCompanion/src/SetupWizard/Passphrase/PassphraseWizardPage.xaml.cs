using System.Windows;
using System.Windows.Controls;
using CameraCompanion.SetupWizard.Passphrase.Private.ViewModels;

namespace CameraCompanion.SetupWizard.Passphrase
{
    /// <summary>
    /// Interaction logic for PassphraseWizardPage.xaml
    /// </summary>
    internal partial class PassphraseWizardPage : UserControl
    {
        public PassphraseWizardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A password box's text can't be bound, so each recorder's typed passphrase is handed to
        /// its row here.
        /// </summary>
        private void PassphraseBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (sender is PasswordBox passwordBox && passwordBox.DataContext is PassphraseItemViewModel item)
            {
                item.Passphrase = passwordBox.Password;
            }
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    /// <summary>
    /// The SD card storage of the storage dialog (SDCardStorageControlViewModel). A PasswordBox
    /// does not bind, so the passphrases are handed to the view model as they are typed.
    /// </summary>
    internal partial class SDCardStorageControlView : UserControl
    {
        public SDCardStorageControlView()
        {
            InitializeComponent();
        }

        private void PassphraseChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is SDCardStorageControlViewModel viewModel)
            {
                viewModel.Passphrase = PassphraseBox.Password;
            }
        }

        private void ConfirmPassphraseChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is SDCardStorageControlViewModel viewModel)
            {
                viewModel.ConfirmPassphrase = ConfirmPassphraseBox.Password;
            }
        }
    }
}

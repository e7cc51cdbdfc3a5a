using System.Windows;

namespace CameraCompanion.Cameras.AddCameras.Private.AddManually
{
    /// <summary>
    /// Interaction logic for AddDeviceManuallyDialog.xaml
    /// </summary>
    internal partial class AddDeviceManuallyDialog
    {
        public AddDeviceManuallyDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A password box's text can't be bound, so each change is handed to the view model here.
        /// </summary>
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is AddDeviceManuallyViewModel viewModel)
            {
                viewModel.Password = PasswordBox.Password;
            }
        }
    }
}

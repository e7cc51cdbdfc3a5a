/*
 * Code-behind for the unlock view: it puts keyboard focus in the password box whenever the view is
 * shown, and forwards each typed password to UnlockDeviceViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    /// <summary>
    /// Interaction logic for UnlockDeviceView.xaml
    /// </summary>
    internal partial class UnlockDeviceView: UserControl
    {
        public UnlockDeviceView()
        {
            InitializeComponent();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (((bool)e.NewValue))
            {
                var nameTextBox = PasswordInputBox;
                // Focus is queued on the dispatcher at render priority, so it runs after this
                // visibility change has been handled rather than inside the handler.
                Dispatcher.BeginInvoke(new System.Action(() => { Keyboard.Focus(nameTextBox); }), System.Windows.Threading.DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// A password box's text can't be bound, so each change is handed to the view model here.
        /// </summary>
        private void PasswordInputBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // When the DataContext is null or of another type, the change is ignored.
            if (DataContext is UnlockDeviceViewModel viewModel)
            {
                viewModel.Password = PasswordInputBox.Password;
            }
        }
    }
}

namespace CameraCompanion.LiveView.FullScreen
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using CameraCompanion.LiveView.FullScreen.Private;

    internal partial class FullScreenWindow : Window
    {
        public FullScreenWindow()
        {
            InitializeComponent();
            // The window takes keyboard focus so its key bindings work at once.
            FocusManager.SetFocusedElement(this, this);
        }

        /// <summary>
        /// A mouse move shows the hidden cursor again; the view model gets the event to read the
        /// position from.
        /// </summary>
        private void WindowMouseMove(object sender, MouseEventArgs e)
        {
            (DataContext as FullScreenWindowViewModelBase)?.MouseMoveCommand.Execute(e);
        }
    }
}

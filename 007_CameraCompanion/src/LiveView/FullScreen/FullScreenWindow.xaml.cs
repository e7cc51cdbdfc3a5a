namespace CameraCompanion.LiveView.FullScreen
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    internal partial class FullScreenWindow : Window
    {
        public FullScreenWindow()
        {
            InitializeComponent();
            // The window takes keyboard focus so its key bindings work at once.
            FocusManager.SetFocusedElement(this, this);
        }
    }
}

/*
 * Code-behind for the error overlay control: it loads its XAML and, each time the overlay turns
 * visible, clears keyboard focus so that no element keeps it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.ApplicationWindow.Error.Private
{
    internal partial class ErrorOverlay : UserControl
    {
        public ErrorOverlay()
        {
            InitializeComponent();
        }

        private void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility == Visibility.Visible)
            {
                Keyboard.ClearFocus();
            }
        }
    }
}

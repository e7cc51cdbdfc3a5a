/*
 * A WPF user control whose visibility the F5 key toggles between visible and hidden. When loaded,
 * it finds its host window and handles that window's KeyDown, so F5 works wherever focus sits in
 * the window. When unloaded, it removes the handler from the same stored window, so a reloaded
 * control does not add a second one.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.StatusViewModels
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;

    internal partial class InformationOverlayView : UserControl
    {
        private Window window;

        public InformationOverlayView()
        {
            this.InitializeComponent();
        }

        private void InformationOverlayView_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5)
            {
                // Hidden, unlike Collapsed, keeps the control's layout space, so toggling does not
                // move the surrounding content.
                this.Visibility = this.Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
            }
        }

        private void InformationOverlayView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // GetWindow returns null when the control is not inside a window; no handler is
            // attached then.
            this.window = Window.GetWindow(this);

            if (this.window != null)
            {
                this.window.KeyDown += this.InformationOverlayView_OnKeyDown;
            }
        }

        private void InformationOverlayView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (this.window != null)
            {
                this.window.KeyDown -= this.InformationOverlayView_OnKeyDown;
            }
        }
    }
}

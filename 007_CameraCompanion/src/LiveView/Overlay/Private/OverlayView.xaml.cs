/*
 * Code-behind for the overlay user control, which only loads its XAML content.
 */
namespace CameraCompanion.LiveView.Overlay.Private
{
    using System.Windows.Controls;

    internal partial class OverlayView : UserControl
    {
        public OverlayView()
        {
            this.InitializeComponent();
        }
    }
}

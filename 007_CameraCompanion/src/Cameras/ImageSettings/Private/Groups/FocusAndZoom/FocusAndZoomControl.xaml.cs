/*
 * Code-behind for the focus and zoom control; it only loads the XAML-defined layout.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom
{
    using System.Windows;
    using System.Windows.Controls;

    internal partial class FocusAndZoomControl
    {
        public FocusAndZoomControl()
        {
            InitializeComponent();
        }
    }
}

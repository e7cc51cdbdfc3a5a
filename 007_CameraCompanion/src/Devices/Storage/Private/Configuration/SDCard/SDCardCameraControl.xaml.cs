/*
 * Code-behind for the view of an SD card slot that holds a camera; its menu button opens the
 * button's own context menu to its right.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    /// <summary>
    /// Interaction logic for SDCardCameraControl.xaml.
    /// </summary>
    internal partial class SDCardCameraControl : UserControl
    {
        public SDCardCameraControl()
        {
            InitializeComponent();
        }

        private void MenuButtonClicked(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            // Placement and target are set before IsOpen, so the menu opens already anchored to
            // the clicked button.
            button.ContextMenu.Placement = PlacementMode.Right;
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.IsOpen = true;
        }
    }
}

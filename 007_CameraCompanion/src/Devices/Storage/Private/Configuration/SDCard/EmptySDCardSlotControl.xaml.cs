/*
 * Code-behind for the empty SD card slot view; clicking its menu button opens that button's own
 * context menu beside it.
 */
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    /// <summary>
    /// Interaction logic for EmptySDCardsSlotControl.xaml.
    /// </summary>
    internal partial class EmptySDCardsSlotControl : UserControl
    {
        public EmptySDCardsSlotControl()
        {
            InitializeComponent();
        }

        private void MenuButtonClicked(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            // The cast assumes this handler is wired only to a Button that has a ContextMenu,
            // which is then opened to the right of that button.
            button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.IsOpen = true;

        }
    }
}

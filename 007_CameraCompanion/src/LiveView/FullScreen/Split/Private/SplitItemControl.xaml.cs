using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.LiveView.FullScreen.Split.Private
{
    /// <summary>
    /// Interaction logic for SplitItemControl.xaml
    /// </summary>
    internal partial class SplitItemControl : UserControl
    {
        public SplitItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Touch has no right click, so press-and-hold and two-finger tap open the same context
        /// menu; the menu must be assigned to the grid before this runs.
        /// </summary>
        private void SystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == System.Windows.Input.SystemGesture.HoldEnter || e.SystemGesture == System.Windows.Input.SystemGesture.TwoFingerTap)
            {
                LiveContentControl.ContextMenu.PlacementTarget = LiveContentControl;
                LiveContentControl.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// A mouse move shows the hidden cursor again; the view model gets the event to read the
        /// position from.
        /// </summary>
        private void ItemMouseMove(object sender, MouseEventArgs e)
        {
            (DataContext as SplitItemControlViewModel)?.MouseMoveCommand.Execute(e);
        }
    }
}

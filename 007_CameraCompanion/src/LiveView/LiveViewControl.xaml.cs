using CameraCompanion.Media.Video;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.LiveView
{
    public partial class LiveViewControl : UserControl
    {
        public LiveViewControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the content's context menu on a press-and-hold or two-finger tap, since touch
        /// input does not raise the right-click that normally opens it.
        /// </summary>
        private void SystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == System.Windows.Input.SystemGesture.HoldEnter || e.SystemGesture == System.Windows.Input.SystemGesture.TwoFingerTap)
            {
                if (LiveContentControl.ContextMenu != null)
                {
                    // The placement target must be set before opening, or the menu has nothing to
                    // position against.
                    LiveContentControl.ContextMenu.PlacementTarget = LiveContentControl;
                    LiveContentControl.ContextMenu.IsOpen = true;
                }
            }
        }
    }
}

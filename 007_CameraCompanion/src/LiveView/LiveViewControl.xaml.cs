using CameraCompanion.LiveView.Private;
using CameraCompanion.Media.Video;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telvonex.Vapix.Ptz;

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

        /// <summary>
        /// A double-click on the main video centers a mechanical PTZ camera on that point, given
        /// relative to the video's size.
        /// </summary>
        private void VideoMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2 || !(sender is FrameworkElement element) || !(element.DataContext is MainVideoControlViewModel viewModel) || !viewModel.IsUsingMechanicalPtz)
            {
                return;
            }

            var position = e.GetPosition(element);
            var coordinates = new PtzCenterCoordinates((int)position.X, (int)position.Y, (int)element.ActualWidth, (int)element.ActualHeight);
            if (viewModel.PtzCenterOnPointCommand.CanExecute(coordinates))
            {
                viewModel.PtzCenterOnPointCommand.Execute(coordinates);
            }
        }

        /// <summary>
        /// A mouse drag of the splitter ends here (a touch drag ends in GridSplitterTouchBehavior):
        /// the thumbnails' height is saved.
        /// </summary>
        private void SplitterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            (DataContext as LiveViewControlViewModel)?.SaveSelectionControlHeightCommand.Execute(null);
        }
    }
}

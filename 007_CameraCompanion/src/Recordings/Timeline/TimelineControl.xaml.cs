using System.Linq;
using System.Windows.Input;
using CameraCompanion.Recordings.Timeline.Private;

namespace CameraCompanion.Recordings.Timeline
{
    internal partial class TimelineControl
    {
        private const int TicksBetweenTouches = 100;
        private int ticksAtLastTouch;

        public TimelineControl()
        {
            InitializeComponent();
        }

        private void PreviewOnStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == SystemGesture.TwoFingerTap)
            {
                this.ContextGrid.ContextMenu.PlacementTarget = this.ContextGrid;
                this.ContextGrid.ContextMenu.IsOpen = true;
                e.Handled = true;
            }
            else if (e.SystemGesture == SystemGesture.HoldLeave)
            {
                this.ContextGrid.ContextMenu.PlacementTarget = this.ContextGrid;
                this.ContextGrid.ContextMenu.IsOpen = true;
                e.Handled = true;
            }
            else if (e.SystemGesture == SystemGesture.Tap && this.ImageListBox.AreAnyTouchesOver)
            {
                var numTouches = this.ImageListBox.TouchesOver.Count();
                if (numTouches > 1)
                {
                    // A multi-finger tap stamps the time so a single tap landing within 100 ticks
                    // is treated as part of that gesture and does not move the timeline.
                    this.ticksAtLastTouch = e.Timestamp;
                }
                else if (System.Math.Abs(this.ticksAtLastTouch - e.Timestamp) > TicksBetweenTouches)
                {
                    this.ScrollBehavior.PerformTimelineClick(e.GetPosition(this.ImageListBox).X);
                    e.Handled = true;
                }
            }
        }
    }
}

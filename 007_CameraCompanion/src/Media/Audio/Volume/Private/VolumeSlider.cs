/*
 * Slider whose thumb can be grabbed by moving onto it with the left button already held, and which
 * drops mouse capture on every preview mouse-up. OnApplyTemplate finds the thumb inside the
 * template's track part and hooks its MouseEnter, and the static handler raises a left-button-down
 * on that thumb.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CameraCompanion.Media.Audio.Volume.Private
{
    internal class VolumeSlider : Slider
    {
        private const string TrackName = "PART_Track";

        private Thumb thumb;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If already defined on OnApplyTemplate when loaded again
            if (thumb != null)
            {
                thumb.MouseEnter -= ThumbMouseEnter;
            }

            // If the template has no PART_Track, or the track has no thumb, no handler is
            // attached.
            var track = Template.FindName(TrackName, this) as Track;
            if (track != null && track.Thumb != null)
            {
                thumb = track.Thumb;
                thumb.MouseEnter += ThumbMouseEnter;
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);

            // Release the capture immediately when mouse has been pressed and released without moving, so it doesn't lock
            ((UIElement)e.OriginalSource).ReleaseMouseCapture();
        }

        private static void ThumbMouseEnter(object sender, MouseEventArgs e)
        {
            if ((e.LeftButton == MouseButtonState.Pressed))
            {
                // Raised on the thumb so that it handles the held button like a fresh press there.
                var mouseButtonEventArgs = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left)
                {
                    RoutedEvent = MouseLeftButtonDownEvent
                };
                ((UIElement)sender).RaiseEvent(mouseButtonEventArgs);
            }
        }
    }
}

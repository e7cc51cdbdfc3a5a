namespace CameraCompanion.Recordings.Thumbnails
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal partial class CameraSelectionControl
    {
        // In order for system gestures to be fully handled
        // we default handle the PreviewMouseRightButtonDown event.
        //
        // In order to prevent double handle of the right click gesture
        // we restrict handling to only happen every n ticks
        // (100ms)
        private const int TicksBetweenTouches = 100;
        /// <summary>
        /// Timestamp of the last multi-touch tap, used to drop the single tap that follows it.
        /// </summary>
        private int ticksAtLastTouch;

        public CameraSelectionControl()
        {
            InitializeComponent();
            // Gives the context menu, which lives outside the visual tree, this control's name
            // scope so names in it resolve.
            NameScope.SetNameScope(CameraListContextMenu, NameScope.GetNameScope(this));
        }

        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CameraListBox.SelectedItem != null)
            {
                CameraListBox.ScrollIntoView(CameraListBox.SelectedItem);
            }
        }

        /// <summary>
        /// Swallowed so that right click and press-and-hold are handled through the stylus gesture
        /// path instead.
        /// </summary>
        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void OnStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            // Two-finger tap and press-and-hold both open the grid's context menu.
            if (e.SystemGesture == SystemGesture.TwoFingerTap ||
                e.SystemGesture == SystemGesture.HoldEnter)
            {
                SelectionGrid.ContextMenu.PlacementTarget = SelectionGrid;
                SelectionGrid.ContextMenu.IsOpen = true;
            }
            else if (e.SystemGesture == SystemGesture.Tap)
            {
                var listBoxItem = sender as ListBoxItem;
                if (listBoxItem == null)
                {
                    return;
                }

                // The TouchDown event is only handling context menu if no other touches are over the control
                if (SelectionControl.TouchesOver.Count() > 1)
                {
                    ticksAtLastTouch = e.Timestamp;
                    return;
                }
                
                // Selects only when more than 100 timestamp units have passed since the last
                // multi-touch tap, so a second-finger tap does not also select.
                if (Math.Abs(ticksAtLastTouch - e.Timestamp) > TicksBetweenTouches)
                {
                    listBoxItem.IsSelected = true;
                    e.Handled = true;
                }
            }
        }
    }
}

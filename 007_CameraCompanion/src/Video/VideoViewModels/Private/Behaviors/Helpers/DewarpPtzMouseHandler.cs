/*
 * Turns left-button drags and wheel turns on a WPF element into calls on an IDewarpController.
 * Each element position is converted with PointToPixel before the call. The constructor subscribes
 * to four mouse events and Uninitialize detaches the same four. The isDragging flag ties a
 * button-down to the moves and the button-up that follow it.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.UI.Private;

namespace CameraCompanion.Video.VideoViewModels.Private.Behaviors.Helpers
{
    internal sealed class DewarpPtzMouseHandler
    {
        private readonly FrameworkElement associatedObject;
        private bool isDragging;

        internal DewarpPtzMouseHandler(FrameworkElement associatedObject)
        {
            Parameter.RequiresNotNull(associatedObject, nameof(associatedObject));

            this.associatedObject = associatedObject;
            this.associatedObject.MouseLeftButtonDown += OnMouseLeftDown;
            this.associatedObject.MouseLeftButtonUp += OnMouseLeftUp;
            this.associatedObject.MouseMove += OnMouseMove;
            this.associatedObject.MouseWheel += OnMouseWheel;
        }

        public IStreamController? StreamController { get; set; }

        public IDewarpController? DewarpController { get; set; }

        /// <summary>
        /// Defaults to false, so the handler ignores all input until its owner sets it.
        /// </summary>
        public bool IsEnabled { get; set; }

        public void Uninitialize()
        {
            associatedObject.MouseLeftButtonDown -= OnMouseLeftDown;
            associatedObject.MouseLeftButtonUp -= OnMouseLeftUp;
            associatedObject.MouseMove -= OnMouseMove;
            associatedObject.MouseWheel -= OnMouseWheel;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            var pos = e.GetPosition(associatedObject);
            DewarpController?.Zoom(e.Delta, associatedObject.PointToPixel(pos));
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Moves are forwarded only between an accepted button-down and the button-up that ends
            // it.
            if (!IsEnabled || !isDragging)
            {
                return;
            }

            var pos = e.GetPosition(associatedObject);
            DewarpController?.Drag(associatedObject.PointToPixel(pos));
        }

        private void OnMouseLeftUp(object sender, MouseButtonEventArgs e)
        {
            // A drag already in progress is still ended if the handler was disabled mid-drag.
            // Double-click releases are skipped, matching the filter on button-down.
            if ((!IsEnabled && !isDragging) || e.ClickCount > 1)
            {
                return;
            }

            isDragging = false;

            // Capture is released only when this element holds it, so another element's capture is
            // left alone.
            if (associatedObject.IsMouseCaptured)
            {
                Mouse.Capture(null);
            }

            var pos = e.GetPosition(associatedObject);
            DewarpController?.ExitDragState(associatedObject.PointToPixel(pos));
        }

        private void OnMouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsEnabled || e.ClickCount > 1)
            {
                return;
            }

            // Capturing the mouse keeps MouseMove and MouseLeftButtonUp arriving here after the
            // pointer leaves the element, so the drag can still be ended.
            Mouse.Capture(associatedObject);
            isDragging = true;
            e.Handled = true;

            var pos = e.GetPosition(associatedObject);
            DewarpController?.EnterDragState(associatedObject.PointToPixel(pos));
        }
    }
}

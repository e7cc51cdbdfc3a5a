/*
 * Turns left-button mouse gestures and wheel input on one element into digital PTZ calls on the
 * injected service. A press records the start point and captures the mouse. Moves past a small
 * dead zone become a drag that pans by each step since the last position. Release either ends the
 * drag and clamps the zoom, or, if there was no drag, pans to the clicked point. Nothing is
 * handled until Initialize subscribes the handlers.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.UI.Private;
using System.Windows;
using System.Windows.Input;

namespace CameraCompanion.Video.VideoViewModels.Private.Behaviors.Helpers
{
    /// <summary>
    /// Handles all mouse events for the <see cref="DigitalPtzBehavior"/>.
    /// </summary>
    internal sealed class DigitalPtzMouseHandler
    {
        /// <summary>
        /// Distance the pointer must travel from the press point before a drag starts. Example: a
        /// movement of (3,4) has length 5, which is not above 5, so it stays a click.
        /// </summary>
        private const double ZoomDeadZoneSize = 5.0;

        private readonly FrameworkElement associatedObject;
        private readonly IDigitalPtzService digitalPtzService;

        private Point lastDragPosition;
        /// <summary>
        /// Set once the dead zone is exceeded and cleared only on release, where it also suppresses
        /// the click-pan.
        /// </summary>
        private bool isDragging;
        private bool isLeftMouseDown;


        internal DigitalPtzMouseHandler(FrameworkElement associatedObject, IDigitalPtzService digitalPtzService)
        {
            associatedObject.RequiresNotNull(nameof(associatedObject));
            digitalPtzService.RequiresNotNull(nameof(digitalPtzService));
            this.associatedObject = associatedObject;
            this.digitalPtzService = digitalPtzService;
        }

        /// <summary>
        /// Whether or not PTZ by drag should be enabled and respond to interaction.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Subscribes to mouse events on the <see cref="FrameworkElement"/>.
        /// </summary>
        public void Initialize()
        {
            associatedObject.MouseLeftButtonUp += OnMouseUp;
            associatedObject.MouseLeftButtonDown += OnMouseDown;
            associatedObject.MouseMove += OnMouseMove;
            associatedObject.MouseWheel += OnMouseWheel;
        }

        /// <summary>
        /// Unsubscribes from mouse events on the <see cref="FrameworkElement"/>.
        /// </summary>
        public void Uninitialize()
        {
            associatedObject.MouseLeftButtonUp -= OnMouseUp;
            associatedObject.MouseLeftButtonDown -= OnMouseDown;
            associatedObject.MouseMove -= OnMouseMove;
            associatedObject.MouseWheel -= OnMouseWheel;
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Cleared before any check, so a later move without a press is ignored even if
            // IsEnabled changes.
            isLeftMouseDown = false;
            Point position = e.GetPosition(associatedObject);

            if (associatedObject.IsMouseCaptured)
            {
                associatedObject.ReleaseMouseCapture();
            }

            // Do not execute PTZ when dragging
            if (isDragging)
            {
                isDragging = false;
                // After a drag, ClampZoom pulls the view back inside the video, or animates back
                // to level 1 if zoomed below it.
                digitalPtzService.ClampZoom(associatedObject);
                return;
            }

            if (!IsEnabled)
            {
                return;
            }

            // No drag, pan PTZ
            digitalPtzService.MoveTo(associatedObject, position, ZoomTranslation.BellCurve);
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            isLeftMouseDown = true;

            if (!IsEnabled)
            {
                return;
            }

            // Skip double clicks
            if (e.ClickCount > 1)
            {
                return;
            }

            lastDragPosition = e.GetPosition(associatedObject);
            associatedObject.CaptureMouse();
            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (!isLeftMouseDown)
            {
                return;
            }

            Point mousePosition = e.GetPosition(associatedObject);
            // Points from the current position back to the last one, and the service adds it to
            // the center, so dragging right shifts the center left and the image follows the
            // pointer.
            var movement = new Vector(lastDragPosition.X - mousePosition.X, lastDragPosition.Y - mousePosition.Y);

            if (movement.Length > ZoomDeadZoneSize)
            {
                isDragging = true;
            }

            if (!isDragging)
            {
                return;
            }

            // Before the dead zone is crossed, distance is measured from the press point; after
            // it, each move sends only the step since the previous one.
            lastDragPosition = mousePosition;
            digitalPtzService.Move(movement, associatedObject);
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Point position = e.GetPosition(associatedObject);

            if (!IsEnabled)
            {
                return;
            }

            // The delta is scaled by 0.05, so a delta of 120 gives a factor of 6. Only zooming out
            // is followed by a clamp.
            if (e.Delta < 0)
            {
                digitalPtzService.Zoom(associatedObject, position, e.Delta * 0.05f);
                digitalPtzService.ClampZoom(associatedObject);
            }
            else
            {
                digitalPtzService.Zoom(associatedObject, position, e.Delta * 0.05f);
            }

            e.Handled = true;
        }
    }
}

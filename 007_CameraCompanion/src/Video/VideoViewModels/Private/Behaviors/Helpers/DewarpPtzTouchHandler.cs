using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.UI.Private;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CameraCompanion.Video.VideoViewModels.Private.Behaviors.Helpers
{
    /// <summary>
    /// Handles touch events for PTZ-by-dragging in dewarp mode.
    /// </summary>
    internal sealed class DewarpPtzTouchHandler
    {
        /// <summary>
        /// Touch events are subscribed in the constructor, so the handler listens from creation
        /// until Uninitialize is called, even while IsEnabled is false.
        /// </summary>
        private readonly FrameworkElement associatedObject;
        /// <summary>
        /// Keyed by touch device id; holds at most two fingers, because a third touch down returns
        /// before it is added.
        /// </summary>
        private readonly Dictionary<int, TouchDevice> activeTouchDevices = new Dictionary<int, TouchDevice>();

        private Point zoomCenterPoint;
        private double touchPointDisplacementLength;

        internal DewarpPtzTouchHandler(FrameworkElement associatedObject)
        {
            associatedObject.RequiresNotNull(nameof(associatedObject));
            this.associatedObject = associatedObject;
            this.associatedObject.TouchDown += OnTouchDown;
            this.associatedObject.TouchUp += OnTouchUp;
            this.associatedObject.TouchMove += OnTouchMove;
        }

        /// <summary>
        /// The dewarp controller of the associated object.
        /// When null a controller cannot be used to PTZ.
        /// </summary>
        public IDewarpController DewarpController { get; set; }

        /// <summary>
        /// Whether or not PTZ by drag should be enabled and respond to interaction.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Unsubscribes subscribed touch events.
        /// </summary>
        public void Uninitialize()
        {
            associatedObject.TouchDown -= OnTouchDown;
            associatedObject.TouchUp -= OnTouchUp;
            associatedObject.TouchMove -= OnTouchMove;
        }

        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            // Two fingers are already down.
            // None of the following computations are supported.
            if (activeTouchDevices.Count > 1)
            {
                return;
            }

            // The indexer overwrites rather than throws if the same device id reports touch down
            // twice.
            activeTouchDevices[e.TouchDevice.Id] = e.TouchDevice;
            e.TouchDevice.Capture(associatedObject);

            if (activeTouchDevices.Count == 1)
            {
                // The first finger starts a drag at its position, converted to pixels; the
                // controller call is skipped while DewarpController is null.
                Point point = e.GetTouchPoint(associatedObject).Position;
                DewarpController?.EnterDragState(associatedObject.PointToPixel(point));
                return;
            }

            // Users has added a second finger to the drag operation
            //
            // Remember the current center point between the first 2 fingers
            // Save the displacement length between the two fingers, which will be used in OnTouchMove
            // to compute the direction of the zoom motion
            var touchDevices = activeTouchDevices.ToList();
            // Dictionary enumeration order decides which finger is "first"; only the midpoint and
            // the distance are kept, and neither depends on that order.
            Point firstPoint = associatedObject.PointToPixel(touchDevices[0].Value.GetTouchPoint(associatedObject).Position);
            Point secondPoint = associatedObject.PointToPixel(touchDevices[1].Value.GetTouchPoint(associatedObject).Position);
            var displacementVector = new Vector(secondPoint.X - firstPoint.X, secondPoint.Y - firstPoint.Y);
            // Midpoint of the two fingers, in pixels. Example: fingers at (100,100) and (300,200)
            // give (200,150).
            zoomCenterPoint = Vector.Add((0.5 * displacementVector), firstPoint);
            // Baseline distance for the zoom direction test, in pixels like OnTouchMove.
            touchPointDisplacementLength = displacementVector.Length;
        }

        /// <summary>
        /// One tracked finger pans; two tracked fingers zoom around the point saved on the second
        /// touch down.
        /// </summary>
        private void OnTouchMove(object sender, TouchEventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            // Ignore finger drag events from unknown fingers
            if (!activeTouchDevices.ContainsKey(e.TouchDevice.Id))
            {
                return;
            }

            // One finger dragging -> Pan
            if (activeTouchDevices.Count == 1)
            {
                Point point = e.GetTouchPoint(associatedObject).Position;
                DewarpController?.Drag(associatedObject.PointToPixel(point));
                return;
            }

            // Two finger dragging -> Zoom
            // Zoom in when the fingers are pulled away from each other
            // Zoom out when the fingers are pulled into each other
            List<KeyValuePair<int, TouchDevice>> touchDevices = activeTouchDevices.ToList();
            // Both points are converted to pixels before measuring, so the 0.005 threshold below
            // is in pixels.
            Point firstPoint = associatedObject.PointToPixel(touchDevices[0].Value.GetTouchPoint(associatedObject).Position);
            Point secondPoint = associatedObject.PointToPixel(touchDevices[1].Value.GetTouchPoint(associatedObject).Position);
            var displacementVector = new Vector(secondPoint.X - firstPoint.X, secondPoint.Y - firstPoint.Y);
            // Positive when the fingers spread apart, negative when they pinch together.
            double displacementDelta = displacementVector.Length - touchPointDisplacementLength;
            // Each move past the threshold zooms by a fixed step of 12, whatever the finger speed;
            // the baseline is then reset so the next step is measured from here.
            if (displacementDelta > 0.005) // Zoom in
            {
                DewarpController?.Zoom(12, zoomCenterPoint);
                touchPointDisplacementLength = displacementVector.Length;
            }
            else if (displacementDelta < -0.005) // Zoom out
            {
                DewarpController?.Zoom(-12, zoomCenterPoint);
                touchPointDisplacementLength = displacementVector.Length;
            }

            // Don't allow parent controls to catch distorted navigation manipulations
            e.Handled = true;
        }

        private void OnTouchUp(object sender, TouchEventArgs e)
        {
            // The id is read before the IsEnabled check, so a disabled handler still stops
            // tracking the finger.
            int id = e.TouchDevice.Id;

            if (!IsEnabled)
            {
                activeTouchDevices.Remove(id);
                return;
            }

            // Ignore finger up events from unknown fingers
            if (activeTouchDevices.ContainsKey(id) == false)
            {
                return;
            }

            Point point = e.GetTouchPoint(associatedObject).Position;
            // Every tracked finger lifting ends the drag state, including the second finger of a
            // pinch.
            DewarpController?.ExitDragState(associatedObject.PointToPixel(point));
            activeTouchDevices.Remove(id);
        }
    }
}
